using UnityEngine;

/// <summary>
///   A single line of text that the player edits by typing.
/// </summary>
public class GUITextField : GUIComponent
{
    #region Constructors

    public GUITextField(Rect bounds, string text, GUIStyle style, GUIComponent.EffectFlags enterEffect, GUIComponent.EffectFlags exitEffect)
        : base(bounds, enterEffect, exitEffect)
    {
        Text = text;
        Style = style;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    ///   The text in the field.
    /// </summary>
    public string Text { get; set; }

    #endregion Properties

    #region Unity Methods

    /// <summary>
    ///   Draws the field and takes the text the typing gives.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        Text = GUI.TextField(GUIBounds, Text, Style);
    }

    #endregion Unity Methods
}
