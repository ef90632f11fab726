/*
 * Tracks a gold object that scores for a team when it reaches that team's home, and can be pushed
 * away by the drop RPC.
 */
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
    /// Each team scores once, the first time the gold lies within neededDistance of its home.
    /// </summary>
    public void Update()
    {
        if (!Bcollected && Vector3.Distance(transform.position, blueHome.position) <= neededDistance)
        {
            Bcollected = true;
            // The score is raised on the manager of whichever client runs this, and the flags keep
            // it to one point per team.
            gameManager.blueScore++;
        }
        if (!Rcollected && Vector3.Distance(transform.position, redHome.position) <= neededDistance)
        {
            Rcollected = true;
            gameManager.redScore++;
        }
    }

    [PunRPC]
    public void drop()
    {
        // Applies equal impulses forward and up, each of size dropForce.
        rb.AddForce(transform.forward * dropForce, ForceMode.Impulse);
        rb.AddForce(transform.up * dropForce, ForceMode.Impulse);
    }
}
