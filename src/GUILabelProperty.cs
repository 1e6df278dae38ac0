using UnityEngine;

/// <summary>
///   A line of text whose value the screen changes as it goes.
/// </summary>
public class GUILabelProperty : GUIComponent
{
    #region Constructors

    public GUILabelProperty(Rect bounds, string text, GUIStyle style, GUIComponent.EffectFlags enterEffect, GUIComponent.EffectFlags exitEffect)
        : base(bounds, enterEffect, exitEffect)
    {
        Text = text;
        Style = style;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    ///   The text shown.
    /// </summary>
    public string Text { get; set; }

    #endregion Properties

    #region Unity Methods

    /// <summary>
    ///   Draws the text.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        GUI.Label(GUIBounds, Text, Style);
    }

    #endregion Unity Methods
}
