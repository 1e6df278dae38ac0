// Stand-in for the engine's Texture2D: a blank image of a given size.

namespace UnityEngine
{
    /// <summary>
    ///   A 2D image; the placeholders a scene gets for missing art are blank 150x150 ones.
    /// </summary>
    public class Texture2D : Texture
    {
        #region Constructors

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        #endregion Constructors
    }
}
