/*
 * Shows one room's name in a list entry and asks Launcher to join that room when clicked.
 */
using UnityEngine;
using Photon.Realtime;
using TMPro;

public class RoomListItem : MonoBehaviour
{
    [SerializeField] TMP_Text text;

    public RoomInfo info;

    public void SetUp(RoomInfo _info)
    {
        info = _info;
        text.text = _info.Name;
    }

    public void OnCLick()
    {
        Launcher.Instance.JoinRoom(info);
    }
}
