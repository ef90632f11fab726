/*
 * Checks the chat AppId every frame, in the editor as well as in play, and shows a red warning in
 * Description when it is null or empty.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A simple component which checks if PUN's AppId is set.
/// </summary>
/// \ingroup publicApi
[ExecuteInEditMode]
public class ChatAppIdCheckerUI : MonoBehaviour
{
    public Text Description;

    public void Update () {
        if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat))
        {
            if (this.Description != null)
            {
                this.Description.text = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
            }
        }
        else
        {
            if (this.Description != null)
            {
                // The text is cleared once an AppId is present, so the warning goes away.
                this.Description.text = string.Empty;
            }
        }
        
    }
}
