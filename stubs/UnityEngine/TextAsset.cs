// Stand-in for the engine's TextAsset: a text resource.

namespace UnityEngine
{
    /// <summary>
    ///   The text of a resource file.
    /// </summary>
    public class TextAsset : Object
    {
        #region Constructors

        internal TextAsset(string text)
        {
            this.text = text;
        }

        #endregion Constructors

        #region Properties

        public string text { get; private set; }

        #endregion Properties
    }
}
