// Stand-in for the engine's MonoBehaviour: the base of game scripts, with coroutines.

using System.Collections;

namespace UnityEngine
{
    /// <summary>
    ///   A game script. The engine finds its messages (Awake, Start, Update, OnGUI, ...) by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        #region Methods

        /// <summary>
        ///   Runs the routine to its first yield now and resumes it on later frames; it stops when this behaviour is
        ///   destroyed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            if (Destroyed || !gameObject.InScene)
            {
                Debug.LogWarning("Coroutine not started: " + name + " is not in the scene");
                coroutine.Stop();
                return coroutine;
            }
            Engine.Coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        #endregion Methods
    }
}
