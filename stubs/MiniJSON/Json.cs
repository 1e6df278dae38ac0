// Stand-in for the small JSON library: serializing hands on to System.Text.Json.

using System.Text.Json;

namespace MiniJSON
{
    /// <summary>
    ///   JSON text of an object.
    /// </summary>
    public static class Json
    {
        #region Methods

        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }

        #endregion Methods
    }
}
