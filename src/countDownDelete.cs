/*
 * Destroys its object on the first frame after more than maxTime seconds have built up.
 */
using UnityEngine;
using Photon.Realtime;
using Photon.Pun;

public class countDownDelete : MonoBehaviourPun
{
    public float maxTime;
    float count;


    public void Update()
    {
        count += Time.deltaTime;

        if(count > maxTime)
        {
            Destroy(gameObject);
        }
    }
}
