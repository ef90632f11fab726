/*
 * On the owning client only, snaps this object's position and rotation to the hand tagged rHand or
 * lHand, chosen by side, and searches for that tag every frame.
 */
using UnityEngine;
using Photon.Realtime;
using Photon.Pun;

public class armTargetTarg : MonoBehaviourPun
{
    public string side;

    public GameObject target;

    public void Update()
    {
        if (photonView.IsMine)
        {
            if (side == "r")
            {
                target = GameObject.FindGameObjectWithTag("rHand");
            }
            if (side == "l")
            {
                target = GameObject.FindGameObjectWithTag("lHand");
            }

            transform.position = target.transform.position;
            transform.rotation = target.transform.rotation;
        }
            
    }
}
