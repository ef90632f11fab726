/*
 * Turns mouse input into camera pitch and body yaw, but only for the player this client owns.
 */
using UnityEngine;
using Photon;
using Photon.Pun;

public class MouseLook : MonoBehaviourPun
{
    public float mouseSensitivity;

    public Transform playerBody;

    float xRotation = 0f;

    public void Start() {
        // The saved "sens" preference sets the sensitivity, and 100 is used when nothing is saved.
        mouseSensitivity = PlayerPrefs.GetFloat("sens", 100f);
    }


    // Update is called once per frame
    void Update()
    {
        if (photonView.IsMine)
        {
            float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
            float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

            xRotation -= mouseY;
            // Pitch is clamped so the view stops at straight up or straight down.
            xRotation = Mathf.Clamp(xRotation, -90f, 90f);

            transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
            // Horizontal movement turns the whole body, while vertical movement tilts only this
            // transform.
            playerBody.Rotate(Vector3.up * mouseX);
        }
    }
}
