/*
 * Holds the list of selectable themes and an integer for the chosen one. Start stores the
 * component as the static Instance and builds Themes from the two icon fields.
 */
using UnityEngine;

public class ThemeManager : MonoBehaviour
{
    public static ThemeManager Instance;

    public Theme[] Themes;

    public Texture2D Icon_Default;
    public Texture2D Icon_Soccer;

    public int SelectedTheme;

    private void Start()
    {
        Instance = this;

        // Replaces any Themes array set in the inspector. Icon_Default and Icon_Soccer must be
        // assigned before Start, or the themes keep null icons.
        Themes = new []
                     {
                         new Theme
                             {
                                 Icon = Icon_Default,
                                 LevelName = "Default",
                                 Name = "Default"
                             },

                         new Theme
                             {
                                 Icon = Icon_Soccer,
                                 LevelName = "Soccer",
                                 Name = "Soccer"
                             }
                     };
    }
}
