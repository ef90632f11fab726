/*
 * While buttonState is true, broadcasts openDoor every frame. Each call swaps the button's
 * material and sinks every door by two units per second of frame time.
 */
using UnityEngine;
using Photon.Realtime;
using Photon.Pun;

public class doorButtonScript : MonoBehaviourPun
{
    public MeshRenderer mr;
    public Material enabledMat;
    public bool buttonState;
    public GameObject[] door;

    public void Update()
    {
        if (buttonState)
        {
            photonView.RPC("openDoor", RpcTarget.All);
        }
    }

    [PunRPC]
    public void openDoor()
    {
        mr.material = enabledMat;

        for (int i = 0; i < door.Length; i++)
        {
            door[i].transform.position += Vector3.down * 2 * Time.deltaTime;
        }

    }
}
