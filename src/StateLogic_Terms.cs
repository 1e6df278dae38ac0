/*
 * Shows a full-screen image with a back button as the terms screen of the home menu. Initialize
 * builds both components and must run before OnGUI, Enter or Exit; Exit fades them out and returns
 * the home menu to Main.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class StateLogic_Terms : HomeState
{
	private GUIImage _underConstruction;
	private GUIButton _buttonBack;

	// OnGUI handling
	public void OnGUI()
	{
		_underConstruction.Draw();
		_buttonBack.Draw();
	}

	// Method called when gamestate is initialised
	public void Initialize()
	{
		_underConstruction = new GUIImage(new Rect(0, 0, 1080, 1920), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.UCTexture);

		// Reads the back button rect straight from the UI layout XML: the first element whose name
		// attribute matches, with x, y, w and h parsed as floats. If no element matches, backPos
		// is null and the next line throws.
		var backPos = HomeCore.Instance.Ui_Data.Root.Elements().FirstOrDefault(x => x.Attribute("name").Value == "global.images_back_up");
		var backRec = new Rect(Convert.ToSingle(backPos.Attribute("x").Value), Convert.ToSingle(backPos.Attribute("y").Value),
			Convert.ToSingle(backPos.Attribute("w").Value), Convert.ToSingle(backPos.Attribute("h").Value));

		_buttonBack = new GUIButton(
			backRec,
			string.Empty,
			HomeCore.Instance.Skin_Global.GetStyle("back"),
			() => { HomeCore.Instance.StartCoroutine(Exit()); },
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
	}

	// Enter effect
	public IEnumerator Enter()
	{
		HomeCore.Instance.StartCoroutine(_underConstruction.Enter());
		// The back button starts fading in half a second after the image.
		yield return new WaitForSeconds(0.5f);
		HomeCore.Instance.StartCoroutine(_buttonBack.Enter());
		
		yield return new WaitForEndOfFrame();
	}
	
	// Exit effect
	public IEnumerator Exit()
	{
		HomeCore.Instance.StartCoroutine(_underConstruction.Exit());
		HomeCore.Instance.StartCoroutine(_buttonBack.Exit());
		// Both fades start together, and the state switch waits half a second so they can play.
		yield return new WaitForSeconds(0.5f);

		HomeCore.Instance.ChangeState(States_HomeMenu.Main);
		yield return new WaitForEndOfFrame();
	}
}
