/*
 * Calls Buy on every listed item; each item decides from its own code whether it drops.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class buyButtonScript : MonoBehaviourPun
{
    public vendingItemScript[] script;

    public void Buy()
    {
        for (int i = 0; i < script.Length; i++)
        {
            script[i].Buy();
        }

    }
}
