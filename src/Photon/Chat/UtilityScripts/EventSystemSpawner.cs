using UnityEngine;
using UnityEngine.EventSystems;

namespace Photon.Chat.UtilityScripts
{
    /// <summary>
    /// Spawns an EventSystem if there is no EventSystem in the Scene yet (e.g. when loading Scenes additively).
    /// </summary>
    public class EventSystemSpawner : MonoBehaviour
    {
        /// <summary>Checks if an EventSystem exists and spawns a new one if needed.</summary>
        private void OnEnable()
        {
            // UI input needs one EventSystem. Creating one only when none exists avoids duplicates
            // when scenes load additively.
            if (FindObjectOfType<EventSystem>() == null)
            {
                GameObject eventSystem = new GameObject("EventSystem");
                eventSystem.AddComponent<EventSystem>();
                // The input module is added so that pointer and keyboard events reach the UI.
                eventSystem.AddComponent<StandaloneInputModule>();
            }
        }
    }
}
