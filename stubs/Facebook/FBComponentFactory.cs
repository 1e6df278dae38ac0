// Stand-in for the social SDK's component factory: finds or creates the SDK's object and its behaviours.

using UnityEngine;

namespace Facebook
{
    /// <summary>
    ///   The SDK keeps its behaviours on one object that survives scene loads.
    /// </summary>
    public static class FBComponentFactory
    {
        #region Fields

        private const string ObjectName = "SocialSdkPlugin";

        #endregion Fields

        #region Methods

        public static T GetComponent<T>(IfNotExist ifNotExist = IfNotExist.AddNew) where T : MonoBehaviour
        {
            var holder = GameObject.Find(ObjectName);
            if (holder == null)
            {
                if (ifNotExist == IfNotExist.ReturnNull)
                {
                    return null;
                }
                holder = new GameObject(ObjectName);
                Object.DontDestroyOnLoad(holder);
            }
            var component = holder.GetComponent<T>();
            if (component == null && ifNotExist == IfNotExist.AddNew)
            {
                component = holder.AddComponent(typeof(T)) as T;
            }
            return component;
        }

        #endregion Methods
    }

    /// <summary>
    ///   What GetComponent does when the behaviour is missing.
    /// </summary>
    public enum IfNotExist
    {
        AddNew,
        ReturnNull
    }
}
