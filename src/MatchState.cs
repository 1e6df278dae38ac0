/*
 * Same contract as HomeState; StateLogic_RoundResults implements it for the match screens.
 */
using System.Collections;

public interface MatchState
{
    void Initialize();
    void OnGUI();
    IEnumerator Enter();
    IEnumerator Exit();
}
