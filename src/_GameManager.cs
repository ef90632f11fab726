/*
 * Runs one networked match. It spawns the local player, counts down the match clock, and sends the
 * end screen and light changes to every client through RPCs on this object's PhotonView. The clock
 * is kept as separate minutes and seconds and ticks down each frame. Turning the lights off saves
 * the shared material's color so that turning them on can restore it. A timer turns the lights
 * back on after lightTimer seconds.
 */
using UnityEngine;
using TMPro;
using Photon.Realtime;
using Photon.Pun;
using UnityEngine.SceneManagement;

public class _GameManager : MonoBehaviourPun
{
    public GameObject playerPrefab;
    public int readyPlayers;
    public TMP_Text countTxt;
    public float countDown;
    public GameObject startBorder;
    public bool countStarted = false;

    public int blueScore;
    public int redScore;

    public TMP_Text Bscore;
    public TMP_Text Rscore;

    public GameObject crosshair;

    public GameObject[] lightSources;

    public Material lightMat;
    public Color defaultColor;

    public float lightTimer;
    float _lightTimer = 0;

    public bool lightOff;

    public int blueGoldAmount;
    public int redGoldAmount;

    public GameObject endScreen;

    public bool lightsOn;

    public float matchTimerMin;
    public float matchTimerSec;

    public TMP_Text matchTimertxt;
    public TMP_Text winnerTxt;


    public GameObject[] spawnpoints;

    public void Start()
    {
        // PhotonNetwork.Instantiate finds the prefab by name, and each client spawns its own
        // player at the first spawn point.
        GameObject spawn = spawnpoints[0];

        PhotonNetwork.Instantiate(playerPrefab.name, spawn.transform.position, Quaternion.identity);
    }

    [PunRPC]
    public void endgame()
    {
        endScreen.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
    }

    public void returnToMenu()
    {
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("MainMenu");
    }

    public void Update()
    {
        // Seconds under ten get a leading zero: 2 minutes and 5.4 seconds rounds to 5 and shows
        // "2:05".
        if (Mathf.RoundToInt(matchTimerSec) <= 9)
        {
            matchTimertxt.text = matchTimerMin.ToString() + ":0" + (Mathf.RoundToInt(matchTimerSec).ToString());
        }

        else
        {
            matchTimertxt.text = matchTimerMin.ToString() + ":" + (Mathf.RoundToInt(matchTimerSec).ToString());
        }
        matchTimerSec -= Time.deltaTime;

        if (matchTimerMin <= 0 && matchTimerSec <= 0)
        {
            photonView.RPC("endgame", RpcTarget.All);
        }
        // When the seconds run out a minute is borrowed, so 1:00 carries on as 0:59.
        if (matchTimerSec <= 0)
        {
            matchTimerMin -= 1;
            matchTimerSec = 59;
        }



        #region jump scare
        if (lightOff)
        {
            _lightTimer += Time.deltaTime;

            // Once the lights have been off for lightTimer seconds, every client turns them back
            // on.
            if(_lightTimer >= lightTimer)
            {
                photonView.RPC("turnOnLights", RpcTarget.All);
                _lightTimer = 0;
            }
        }
        #endregion






        crosshair.SetActive(!Input.GetKey(KeyCode.Mouse1));

    }


    #region lights
    [PunRPC]
    public void turnOffLights()
    {
        photonView.RPC("RPC_turnOffLights", RpcTarget.All); 
    }

    [PunRPC]
    public void RPC_turnOffLights()
    {
        // Saves the material color before blackening it, so turnOnLights can restore it.
        defaultColor = lightMat.color;
        for (int i = 0; i < lightSources.Length; i++)
        {
            lightSources[i].SetActive(false);
            lightMat.color = Color.black;
        }

        lightOff = true;
    }

    [PunRPC]
    public void turnOnLights()
    {
        for (int i = 0; i < lightSources.Length; i++)
        {
            lightSources[i].SetActive(true);
            lightMat.color = defaultColor;
        }

        _lightTimer = 0;
        lightOff = false;
        lightsOn = true;
    }
    #endregion
}
