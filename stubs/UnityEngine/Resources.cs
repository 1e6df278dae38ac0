// Stand-in for the engine's Resources: text resources from the Resources folder beside the program.

using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    ///   Loads resources by name.
    /// </summary>
    public static class Resources
    {
        #region Methods

        /// <summary>
        ///   A TextAsset of Resources/NAME.xml beside the program, or null if there is none.
        /// </summary>
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            if (!File.Exists(file))
            {
                return null;
            }
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        #endregion Methods
    }
}
