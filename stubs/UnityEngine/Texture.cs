// Stand-in for the engine's Texture: an image asset, known here by name and size only.

namespace UnityEngine
{
    /// <summary>
    ///   An image; nothing is drawn, the GUI records its name.
    /// </summary>
    public class Texture : Object
    {
        #region Properties

        public int width { get; protected set; }

        public int height { get; protected set; }

        #endregion Properties
    }
}
