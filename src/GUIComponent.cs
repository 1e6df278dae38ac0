using System.Collections;
using UnityEngine;

/// <summary>
///   The base of the screens' controls: a rect, a style and an alpha that the enter and exit
///   effects fade. A control is drawn at whatever alpha it has, even 0.
/// </summary>
public abstract class GUIComponent
{
    #region Nested Types

    /// <summary>
    ///   How a control appears and disappears.
    /// </summary>
    public enum EffectFlags
    {
        None,
        Fade
    }

    #endregion Nested Types

    #region Fields

    /// <summary>
    ///   The length of a fade in seconds of game time.
    /// </summary>
    private const float FadeSeconds = 0.5f;

    private readonly EffectFlags _enterEffect;
    private readonly EffectFlags _exitEffect;

    /// <summary>
    ///   Counts the effects started, so an effect stops once a newer one has begun.
    /// </summary>
    private int _effectCount;

    #endregion Fields

    #region Constructors

    protected GUIComponent(Rect bounds, EffectFlags enterEffect, EffectFlags exitEffect)
    {
        GUIBounds = bounds;
        _enterEffect = enterEffect;
        _exitEffect = exitEffect;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    ///   Where the control is drawn, in the 1080x1920 layout.
    /// </summary>
    public Rect GUIBounds { get; set; }

    /// <summary>
    ///   The style the control is drawn with.
    /// </summary>
    public GUIStyle Style { get; set; }

    /// <summary>
    ///   The opacity the control is drawn with; 0 until it enters.
    /// </summary>
    public float Alpha { get; set; }

    public float GetTop
    {
        get { return GUIBounds.y; }
    }

    public float GetBottom
    {
        get { return GUIBounds.yMax; }
    }

    public float GetRight
    {
        get { return GUIBounds.xMax; }
    }

    #endregion Properties

    #region Public Methods

    /// <summary>
    ///   Brings the control in: a fade to alpha 1, or at once.
    /// </summary>
    public IEnumerator Enter()
    {
        return RunEffect(_enterEffect, 1f);
    }

    /// <summary>
    ///   Takes the control out: a fade to alpha 0, or at once.
    /// </summary>
    public IEnumerator Exit()
    {
        return RunEffect(_exitEffect, 0f);
    }

    /// <summary>
    ///   Sets the alpha for the control that the subclass draws next.
    /// </summary>
    public virtual void Draw()
    {
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Alpha);
    }

    #endregion Public Methods

    #region Private Methods

    private IEnumerator RunEffect(EffectFlags effect, float target)
    {
        var effectNumber = ++_effectCount;
        if (effect == EffectFlags.None)
        {
            Alpha = target;
            yield break;
        }
        while (Alpha != target && effectNumber == _effectCount)
        {
            Alpha = Mathf.MoveTowards(Alpha, target, Time.deltaTime / FadeSeconds);
            yield return null;
        }
    }

    #endregion Private Methods
}
