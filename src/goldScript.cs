using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class goldScript : MonoBehaviourPun
{
    public _GameManager gameManager;
    public float neededDistance;

    public Transform blueHome;
    public Transform redHome;

    public bool Bcollected = false;
    public bool Rcollected = false;

    public Rigidbody rb;

    public float dropForce;

    /// <summary>
    /// Forward and upward impulses have equal strength, so the gold leaves at 45 degrees before
    /// gravity acts on it.
    /// </summary>
    [PunRPC]
    public void drop()
    {
        rb.AddForce(transform.forward * dropForce, ForceMode.Impulse);
        rb.AddForce(transform.up * dropForce, ForceMode.Impulse);
    }
}
