// Stand-in for the Photon client's Photon.MonoBehaviour: an engine behaviour with its object's PhotonView at hand.

namespace Photon
{
    /// <summary>
    ///   A behaviour whose photonView (also reached as networkView) is the PhotonView on its object.
    /// </summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        #region Properties

        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }

        public new PhotonView networkView
        {
            get { return GetComponent<PhotonView>(); }
        }

        #endregion Properties
    }
}
