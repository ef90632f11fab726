using UnityEngine;

namespace Photon.Chat.UtilityScripts
{
    /// <summary>Destroys the gameobject on Start()</summary>
    public class OnStartDelete : MonoBehaviour
    {
        /// <summary>Destroys the gameobject on Start()</summary>
        private void Start()
        {
            Destroy(this.gameObject);
        }
    }
}
