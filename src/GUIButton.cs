using System;
using UnityEngine;

/// <summary>
///   This is a simple class to wrap GUI.Button in.
/// </summary>
public class GUIButton : GUIComponent
{
    #region Constructors

    public GUIButton(Rect bounds, string text, GUIStyle style, Action clickAction, GUIComponent.EffectFlags enterEffect, GUIComponent.EffectFlags exitEffect)
        : base(bounds, enterEffect, exitEffect)
    {
        Text = text;
        Style = style;
        OnClick = clickAction;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    ///   The callback invoked when this button is clicked.
    /// </summary>
    private Action OnClick { get; set; }

    /// <summary>
    ///   The text to be displayed on the button.
    /// </summary>
    public string Text { get; set; }

    #endregion Properties

    #region Unity Methods

    /// <summary>
    ///   A GUILayout wrapper that renders the current component.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        if (GUI.Button(GUIBounds, Text, Style))
        {
            // The click sound plays only in the Home scene, using HomeCore's first AudioSource.
            if (Application.loadedLevelName == "Home"  &&  !Convert.ToBoolean(Prefs.Options.MuteSfx) )
            {
                HomeCore.Instance.GetComponents<AudioSource>()[0].Play();
            }
            // The click callback is optional; a button with no callback still plays the click
            // sound.
            if (OnClick != null)
            {
                OnClick();
            }
        }
    }

    #endregion Unity Methods
}
