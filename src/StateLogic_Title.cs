/*
 * Title screen that draws the logo and a tap prompt. Enter fades in the logo, waits one second,
 * fades in the prompt, enables taps and then keeps pulsing the prompt's alpha from a curve. After
 * that, a left mouse release runs Exit, which switches to Main.
 */
using UnityEngine;
using System.Collections;

public class StateLogic_Title : HomeState
{
	public GUIImage _logo;
	public GUIImage _tap;
	private bool _tapAllowed;
	
	// Method called when gamestate is initialised
	public void Initialize()
	{
		_logo = new GUIImage(HomeCore.Instance.GetUIElementRect("home.images_logo"), GUIComponent.EffectFlags.None, GUIComponent.EffectFlags.None, HomeCore.Instance.Logo);
		_tap = new GUIImage(HomeCore.Instance.GetUIElementRect("home.images_tap_to_continue_header"), GUIComponent.EffectFlags.None, GUIComponent.EffectFlags.None, HomeCore.Instance.TapToPlay);
	}

	public void OnGUI()
	{
		_logo.Draw();
		_tap.Draw();
		// Taps are ignored until Enter has passed its one-second delay.
		if (!_tapAllowed) { return; }
		if (Input.GetMouseButtonUp(0)) { HomeCore.Instance.StartCoroutine(Exit()); }
	}

	// Enter effect
	public IEnumerator Enter()
	{

		// Ad content is requested only while ad removal hasn't been bought.
		if (!Prefs.Store.AdRemovalBought)
		{
			PAPIs.UpsightCore.RequestContent(PAPIs.UpsightCore.GetPlacement("match_results"));
			Debug.Log ("Ad display");
		}

		HomeCore.Instance.StartCoroutine(_logo.Enter());
		yield return new WaitForSeconds(1);
		HomeCore.Instance.StartCoroutine(_tap.Enter());
		_tapAllowed = true;

		// The loop has no exit. Time grows by 0.01 per step and each step waits at least 0.01
		// seconds, so after 100 steps the curve is sampled at 1.0.
		float time = 0;
		while (true)
		{
			time += 0.01f;
			_tap.Alpha = HomeCore.Instance.CurveTapToPlay.Evaluate(time);
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	// Exit effect
	public IEnumerator Exit()
	{
		HomeCore.Instance.ChangeState(States_HomeMenu.Main);
		yield return new WaitForEndOfFrame();
	}
}
