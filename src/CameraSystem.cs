/*
 * Spins and raises this object from player drags, only while a round is in progress and the
 * current player is not AI. On Android the first touch's movement drives it; on the Windows player
 * or editor, mouse movement while the left button is held does. Horizontal motion turns it about
 * its up axis and vertical motion moves it up or down, both reversed by the invert option.
 */
using UnityEngine;

public class CameraSystem : MonoBehaviour
{

    /// <summary>
    /// Set in Start, so it stays null until this component starts.
    /// </summary>
    public static CameraSystem Instance;

    // Use this for initialization
    void Start()
    {
        Instance = this;

    }

    // Update is called once per frame
    void Update()
    {
        if (Global.States.CurGameMatchState != States_GameMatch.InRound || Global.Flags.CurPlayer == Flags_Players.AI)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android && Input.touchCount > 0)
        {
            if (Prefs.Options.InvertCam)
            {
                // Touch deltas are in pixels: a 20-pixel drag over a 0.02 s frame turns 20 × 0.02
                // × 10 = 4 degrees.
                this.transform.Rotate(Vector3.up, -Input.GetTouch(0).deltaPosition.x * (Time.deltaTime * 10));
                this.transform.position += Vector3.up * Input.GetTouch(0).deltaPosition.y * (Time.deltaTime * 0.5f);
            }
            else
            {
                this.transform.Rotate(Vector3.up, Input.GetTouch(0).deltaPosition.x * (Time.deltaTime * 10));
                this.transform.position += Vector3.up * -Input.GetTouch(0).deltaPosition.y * (Time.deltaTime * 0.5f);
            }
            // Clamping after each move keeps height within -1 to 1, so 1.3 becomes 1.
            this.transform.position = new Vector3(this.transform.position.x, Mathf.Clamp(this.transform.position.y, -1, 1), this.transform.position.z);
        }

        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetMouseButton(0))
            {
                if (Prefs.Options.InvertCam)
                {
                    this.transform.Rotate(Vector3.up, -Input.GetAxis("Mouse X") * (Time.deltaTime * 100));
                    this.transform.position += Vector3.up * Input.GetAxis("Mouse Y") * (Time.deltaTime * 10);
                }
                else
                {
                    this.transform.Rotate(Vector3.up, Input.GetAxis("Mouse X") * (Time.deltaTime * 100));
                    this.transform.position += Vector3.up * -Input.GetAxis("Mouse Y") * (Time.deltaTime * 10);
                }
                this.transform.position = new Vector3(this.transform.position.x, Mathf.Clamp(this.transform.position.y, -1, 1), this.transform.position.z);

            }
        }
    }
}
