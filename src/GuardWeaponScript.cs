/*
 * Drives a guard's gun from the guard's state in GuardScript, with cooldown and reload timers
 * counted in seconds through Time.deltaTime. Only the master client decides to fire. It then calls
 * RPC_Shoot on all clients, which play the effects and raycast from fpsCam. Damage is applied only
 * on the client whose photonView is mine.
 */
using UnityEngine;
using Photon;
using Photon.Pun;

public class GuardWeaponScript : MonoBehaviourPun
{
    //stats
    public int damage;
    /// <summary>
    /// Rounds left in the magazine. ammo is the full magazine size, and reloading refills _Ammo
    /// from it.
    /// </summary>
    int _Ammo;
    public int ammo;
    public bool fullAuto;

    public float fireRate;
    /// <summary>
    /// Seconds since the last shot. A shot needs this to reach fireRate, so a fireRate of 0.2
    /// allows about five shots a second.
    /// </summary>
    float _FireRate;
    public float spread;
    public float reloadSpeed;
    float _ReloadSpeed;
    public bool reloading;

    public GameObject[] grips;

    public Transform fpsCam;
    public GameObject bulletTrail;
    public GameObject muzzleFlash;
    public Transform gunPoint;
    public AudioSource shotSound;
    public AudioClip shotSoundClip;
    public AudioSource reloadSound;
    public AudioClip reloadClip;
    public Animation anim;
    public PlayerMovement _target;

    public GuardScript guardScript;

    public void Start() {
        _Ammo = ammo;
    }

    public void playReloadSound() {
        photonView.RPC("RPC_playReloadSound", RpcTarget.All);
    }

    [PunRPC]
    public void RPC_playReloadSound() {
        //plays the gun's reload sound

        reloadSound.PlayOneShot(reloadClip);
    }

    [PunRPC]
    public void startAnim() {

    }

    [PunRPC]
    public void stopAnim() {

    }

    public void Update() {
        if(guardScript.attacker == null) {
            // With no attacker the gun sits under the guard with no rotation. Otherwise it moves
            // under fpsCam and aims at Targ.
            transform.parent = guardScript.transform;
            transform.rotation = Quaternion.identity;
        }else {
            transform.parent = fpsCam;
            // Targ must be set while attacker is set.
            transform.LookAt(guardScript.Targ.transform.position);
        }


        _FireRate += Time.deltaTime;

        if(_Ammo == 0) {
            reloading = true;
            photonView.RPC("startAnim", RpcTarget.All);
        }

        if(reloading == true) {
            _ReloadSpeed += Time.deltaTime;
        }

        // The reload ends once the reload time is used up. For example, with reloadSpeed 2 the
        // magazine refills after about two seconds of frames, and the timer goes back to zero.
        if(_ReloadSpeed >= reloadSpeed) {
            _ReloadSpeed = 0;
            reloading = false;
            _Ammo = ammo;
            photonView.RPC("stopAnim", RpcTarget.All);
        }

        // Fires only when every condition holds: master client, guard chasing a target that is in
        // sight, cooldown elapsed, ammo left and not reloading. The fullAuto block below uses the
        // same test and the same fire rate.
        if (PhotonNetwork.IsMasterClient && !guardScript.patrolling && guardScript.Targ != null && _FireRate >= fireRate && _Ammo > 0 && reloading == false && fullAuto == false && guardScript.TargInSight)
        {
            _Ammo -= 1;
            _FireRate = 0;

            photonView.RPC("RPC_Shoot", RpcTarget.All);
        }

        if(PhotonNetwork.IsMasterClient && !guardScript.patrolling && guardScript.Targ != null && _FireRate >= fireRate && _Ammo > 0 && reloading == false && fullAuto == true && guardScript.TargInSight) {
            _Ammo -= 1;
            _FireRate = 0;

            photonView.RPC("RPC_Shoot", RpcTarget.All);
        }
    }

    [PunRPC]
    public void setAttacker() {
        // Hands the hit player the guard's root object as its attacker.
        _target.setAttacker(transform.root.gameObject);
    }

    [PunRPC]
    public void RPC_Shoot() {
        //shoots from the FPS camera with a random spread and inflicts the proper damage to the player that the bullet collides with


        shotSound.PlayOneShot(shotSoundClip);

        float defaultSpread = spread;
        // Each axis gets its own random offset between -spread and spread, added to the camera's
        // forward direction. Each client rolls its own values, so trails can differ between
        // clients.
        float spreadX = Random.Range(-spread, spread);
        float spreadY = Random.Range(-spread, spread);
        float spreadZ = Random.Range(-spread, spread);

        Vector3 direction = fpsCam.forward + new Vector3(spreadX, spreadY, spreadZ);


        Debug.Log("shot");

        // This runs inside an RPC, so each receiving client creates its own local instance.
        GameObject muzzleFlashObj = Instantiate(muzzleFlash, gunPoint.position, gunPoint.rotation);
        muzzleFlashObj.transform.parent = transform;

        RaycastHit hit;

        if(Physics.Raycast(fpsCam.position, direction, out hit)) {
            Debug.Log(hit.transform.name);

            GameObject bulletObj = Instantiate(bulletTrail, gunPoint.position, gunPoint.rotation);
            bulletObj.transform.LookAt(hit.point);

            PlayerMovement playerMovement = hit.transform.GetComponent<PlayerMovement>();
            _target = playerMovement;

            // Damage needs a player that is not immortal, has no spawn protection, and a weapon
            // owned by this client. That way one client applies each hit, not every client that
            // ran the RPC.
            if (playerMovement != null && !playerMovement.immortal && photonView.IsMine && !playerMovement.spawnProtActive)
            {
                setAttacker();
                playerMovement.TakeDamage(damage);
            }
        }

        spread = defaultSpread;
    }
}
