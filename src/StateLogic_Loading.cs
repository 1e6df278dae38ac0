/*
 * Draws the loading screen: a background texture filling a fixed 1080 by 1920 rect, with the logo
 * and loading image on top. Both images are built with no enter or exit effects. Enter and Exit
 * start both image coroutines at once and then wait only for the end of the frame. Initialize must
 * run before OnGUI.
 */
using System.Collections;
using UnityEngine;

public class StateLogic_Loading : HomeState
{
    private GUIImage _loading;
    private GUIImage _logo;

    public void OnGUI()
    {
        // Drawn first so the images sit above it; ScaleAndCrop keeps the texture's aspect ratio
        // and crops whatever overflows the rect.
        GUI.DrawTexture(new Rect(0, 0, 1080, 1920), HomeCore.Instance.BackgroundTexture, ScaleMode.ScaleAndCrop);
        _logo.Draw();
        _loading.Draw();
    }

    public void Initialize()
    {
        _loading = new GUIImage(HomeCore.Instance.GetUIElementRect("home.loading.images_loading_normal"),
            GUIComponent.EffectFlags.None, GUIComponent.EffectFlags.None, HomeCore.Instance.Loading);
        _logo = new GUIImage(HomeCore.Instance.GetUIElementRect("home.loading.images_logo copy"),
            GUIComponent.EffectFlags.None, GUIComponent.EffectFlags.None, HomeCore.Instance.Logo);

    }

    public IEnumerator Enter()
    {

        HomeCore.Instance.StartCoroutine(_loading.Enter());
        HomeCore.Instance.StartCoroutine(_logo.Enter());
        yield return new WaitForEndOfFrame();
    }

    public IEnumerator Exit()
    {
        HomeCore.Instance.StartCoroutine(_loading.Exit());
        HomeCore.Instance.StartCoroutine(_logo.Exit());
        yield return new WaitForEndOfFrame();
    }

}
