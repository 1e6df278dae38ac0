/*
 * Contract for a screen state: one-time setup, per-frame GUI, and coroutines for entering and
 * exiting.
 */
using System.Collections;

public interface HomeState
{
    void Initialize();
    void OnGUI();
    IEnumerator Enter();
    IEnumerator Exit();
}
