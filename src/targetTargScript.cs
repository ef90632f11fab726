/*
 * Keeps this object at targ's position, copied in both frame and physics updates.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class targetTargScript : MonoBehaviour
{
    public Transform targ;

    public void FixedUpdate()
    {
        transform.position = targ.position;
    }

    public void Update()
    {
        transform.position = targ.position;
    }
}
