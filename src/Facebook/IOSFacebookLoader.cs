using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Facebook
{
    public class IOSFacebookLoader : global::FB.CompiledFacebookLoader
    {
        public IOSFacebookLoader()
            : base()
        {
        }

        protected override IFacebook fb
        {
            get
            {
                return FBComponentFactory.GetComponent<IOSFacebook>(IfNotExist.AddNew);
            }
        }
    }
}
