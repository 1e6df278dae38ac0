/*
 * Empty match state: Initialize and OnGUI do nothing, while Enter and Exit each wait for one end
 * of frame and finish.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// Matching state logic
/// </summary>
public class StateLogic_OnlineErrorState : MatchState
{


	public StateLogic_OnlineErrorState()
	{

	}

	public void Initialize()
	{
	}


    public void OnGUI()
    {

    }

    public IEnumerator Enter()
    {

			yield return new WaitForEndOfFrame();
    }

    public IEnumerator Exit()
    {

		yield return new WaitForEndOfFrame();
	}
}
