/*
 * Theme is a plain record of a theme's display name, level name and icon. ThemeLevelData holds a
 * level's assets: the base prefab, node objects, placement effects and sounds for each kind of
 * player. In Start it stores itself as the static Instance and spawns BasePrefab once. Instance
 * stays null until Start has run.
 */
using UnityEngine;

public class Theme
{
    public string Name;
    public string LevelName;
    public Texture2D Icon;
}

public class ThemeLevelData : MonoBehaviour
{
    public static ThemeLevelData Instance;

    public GameObject BasePrefab;

    public GameObject NodePlayer1Object;
    public GameObject NodePlayer2Object;
    public GameObject NodePlayerAIObject;

    public GameObject Effect_Placement_Player1;
    public GameObject Effect_Placement_Player2;
    public GameObject Effect_Placement_AI;

    public AudioClip Audio_Placment_Player1;
    public AudioClip Audio_Placment_Player2;
    public AudioClip Audio_Line;

    void Start()
    {
        Instance = this;

        Instantiate(BasePrefab);
    }
}
