/*
 * One item in a vending machine. Buy drops it on every client when the entered code text matches
 * myCode exactly, and Destroy removes it everywhere.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;


public class vendingItemScript : MonoBehaviourPun
{

    public TMP_Text code;
    public string myCode;


    public Rigidbody rb;

    public Collider enableOnBuy;

    [PunRPC]
    public void Drop()
    {
        enableOnBuy.enabled = true;
        rb.useGravity = true;

        rb.AddForce(transform.root.forward * 2, ForceMode.Impulse);
    }

    public void Buy()
    {
        Debug.Log("buy");

        if (code.text == myCode)
        {
            Debug.Log("drop");
            photonView.RPC("Drop", RpcTarget.All);
        }
    }

    public void Destroy()
    {
        photonView.RPC("RPC_Destroy", RpcTarget.All);
    }

    [PunRPC]
    public void RPC_Destroy()
    {
        // The argument makes this call Unity's Destroy, not the parameterless method above.
        Destroy(this.gameObject);
    }
}
