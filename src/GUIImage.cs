using UnityEngine;

/// <summary>
///   A texture drawn in a rect.
/// </summary>
public class GUIImage : GUIComponent
{
    #region Fields

    private readonly Texture2D _texture;

    #endregion Fields

    #region Constructors

    public GUIImage(Rect bounds, GUIComponent.EffectFlags enterEffect, GUIComponent.EffectFlags exitEffect, Texture2D texture)
        : base(bounds, enterEffect, exitEffect)
    {
        _texture = texture;
    }

    #endregion Constructors

    #region Unity Methods

    /// <summary>
    ///   Draws the texture over the bounds.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        GUI.DrawTexture(GUIBounds, _texture);
    }

    #endregion Unity Methods
}
