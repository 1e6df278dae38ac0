using UnityEngine;

/// <summary>
///   An on/off control that a click flips.
/// </summary>
public class GUIToggle : GUIComponent
{
    #region Constructors

    public GUIToggle(Rect bounds, string text, GUIStyle style, GUIComponent.EffectFlags enterEffect, GUIComponent.EffectFlags exitEffect)
        : base(bounds, enterEffect, exitEffect)
    {
        Text = text;
        Style = style;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    ///   The text shown on the toggle.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    ///   Whether the toggle is on.
    /// </summary>
    public bool Value { get; set; }

    #endregion Properties

    #region Unity Methods

    /// <summary>
    ///   Draws the toggle and takes the value a click gives.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        Value = GUI.Toggle(GUIBounds, Value, Text, Style);
    }

    #endregion Unity Methods
}
