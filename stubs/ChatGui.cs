// Stand-in for the chat window (ChatGui) of Photon Chat's demo, which ChannelSelector talks to:
// it only shows the named channel.
using UnityEngine;
using UnityEngine.UI;

public class ChatGui : MonoBehaviour
{
    public Text CurrentChannelText;

    public void ShowChannel(string channelName)
    {
        CurrentChannelText.text = channelName;
        Debug.Log("Chat: showing channel " + channelName);
    }
}
