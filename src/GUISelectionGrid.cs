using UnityEngine;

/// <summary>
///   A grid of choices of which one is selected; a click selects another.
/// </summary>
public class GUISelectionGrid : GUIComponent
{
    #region Fields

    private readonly int _xCount;

    #endregion Fields

    #region Constructors

    public GUISelectionGrid(Rect bounds, string[] strings, int selected, int xCount, GUIStyle style, GUIComponent.EffectFlags enterEffect, GUIComponent.EffectFlags exitEffect)
        : base(bounds, enterEffect, exitEffect)
    {
        Strings = strings;
        SelectedIndex = selected;
        _xCount = xCount;
        Style = style;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    ///   The index of the selected choice.
    /// </summary>
    public int SelectedIndex { get; set; }

    /// <summary>
    ///   The choices, in grid order.
    /// </summary>
    public string[] Strings { get; private set; }

    #endregion Properties

    #region Public Methods

    /// <summary>
    ///   Replaces the choices, keeping the selection inside them.
    /// </summary>
    public void RefreshStrings(string[] strings)
    {
        Strings = strings;
        SelectedIndex = Mathf.Clamp(SelectedIndex, 0, Strings.Length - 1);
    }

    #endregion Public Methods

    #region Unity Methods

    /// <summary>
    ///   Draws the grid and takes the selection a click gives.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        SelectedIndex = GUI.SelectionGrid(GUIBounds, SelectedIndex, Strings, _xCount, Style);
    }

    #endregion Unity Methods
}
