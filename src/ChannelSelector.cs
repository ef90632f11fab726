/*
 * Clicking this entry asks the first ChatGui found in the scene to show the stored channel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Photon;
using Photon.Realtime;
using Photon.Pun;
using Photon.Chat;


public class ChannelSelector : MonoBehaviour, IPointerClickHandler
{
    public string Channel;

    public void SetChannel(string channel)
    {
        this.Channel = channel;
        // Only the first Text among this object or its children shows the name.
        this.GetComponentInChildren<Text>().text = this.Channel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<ChatGui>().ShowChannel(this.Channel);
    }
}
