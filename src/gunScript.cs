/*
 * Drives one networked gun. The owning client reads input to fire, reload and aim. Shots, reload
 * sounds and the reload animation go out as RPCs so every client plays them. Ammo, fire-rate and
 * reload timers are local fields advanced in Update. Firing waits until the root PlayerMovement
 * reports a chosen team and is blocked while its shop is open.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine.UI;


public class gunScript : MonoBehaviourPun
{
    public int damage;
    int _Ammo;
    public int ammo;
    public bool fullAuto;
    public float fireRate;
    float _FireRate;
    public float spread;
    public float reloadSpeed;
    float _ReloadSpeed;
    public bool reloading;
    public bool jumpScopeAllowed;

    public GameObject[] grips;

    public Transform fpsCam;
    public Camera cam;
    public TMP_Text ammoCounter;
    public GameObject bulletTrail;
    public GameObject muzzleFlash;
    public Transform gunPoint;
    public GameObject damageMarkerCanvas;
    public GameObject reloadIndicator;

    public Transform hipPos;
    public Transform adsPos;
    public float adsSpeed;
    public float adsFov;
    public float normalFov;

    public AudioSource shotSound;
    public AudioClip shotSoundClip;
    public AudioSource reloadSound;
    public AudioClip reloadClip;

    public Animation anim;

    public GameObject enableOnStart;

    public int coinGain;

    public GuardScript _target;

    public void Start()
    {
        _Ammo = ammo;

        if(photonView.IsMine)
        {
            if (enableOnStart != null)
            {
                enableOnStart.SetActive(true);
            }


            // Only the owning client turns on the first two grips, so grips needs at least two
            // entries.
            grips[0].SetActive(true);
            grips[1].SetActive(true);
        }

    }

    public void playReloadSound()
    {
        // Only the owner sends the sound to all clients.
        if (photonView.IsMine)
        {
            photonView.RPC("RPC_playReloadSound", RpcTarget.All);
        }
    }

    [PunRPC]
    public void RPC_playReloadSound()
    {
        reloadSound.PlayOneShot(reloadClip);
    }


    [PunRPC]
    public void startAnim()
    {
        anim.Play();
    }

    [PunRPC]
    public void stopAnim()
    {
        anim.Stop();
    }

    public void Update()
    {
        if (reloading)
        {
            // The slider fills from 0 to reloadSpeed as reload time builds up, on any client whose
            // reloading flag is set.
            reloadIndicator.SetActive(true);
            reloadIndicator.GetComponent<Slider>().maxValue = reloadSpeed;
            reloadIndicator.GetComponent<Slider>().value = _ReloadSpeed;
        }

        else
        {
            reloadIndicator.SetActive(false);
        }

        if (photonView.IsMine)
        {
            if(transform.root.GetComponent<PlayerMovement>().teamChosen == true)
            {
                // The counter is found by object name each frame, so an object named ammoCounter
                // must exist once a team is chosen.
                ammoCounter = GameObject.Find("ammoCounter").GetComponent<TMP_Text>();

                // The fire-rate timer only advances after a team is chosen.
                _FireRate += Time.deltaTime;

                ammoCounter.text = _Ammo.ToString() + "/" + ammo.ToString();
            }

            
            
        }        


        // R starts a reload only if none is running, and the animation starts on all clients.
        if (Input.GetKeyDown(KeyCode.R) && !reloading && photonView.IsMine)
        {
            reloading = true;
            photonView.RPC("startAnim", RpcTarget.All);
        }

        if (reloading)
        { 
            _ReloadSpeed += Time.deltaTime;
        }

        // With reloadSpeed 2, the magazine refills and the animation stops on the first frame
        // where at least 2 seconds have built up.
        if(_ReloadSpeed >= reloadSpeed)
        {
            _ReloadSpeed = 0;
            reloading = false;
            _Ammo = ammo;

            if (photonView.IsMine)
            {
                photonView.RPC("stopAnim", RpcTarget.All);
            }

        }

        // Semi-auto fires once per press through GetKeyDown, and the branch below fires full-auto
        // while the button is held through GetKey. Both need the fire-rate timer, ammo, no reload,
        // a chosen team and a closed shop. With fireRate 0.1 the timer resets to 0 on each shot,
        // so shots come at least 0.1 s apart.
        if (Input.GetKeyDown(KeyCode.Mouse0) && photonView.IsMine && _FireRate >= fireRate && _Ammo > 0 && !reloading && transform.root.GetComponent<PlayerMovement>().teamChosen == true && !fullAuto && !transform.root.GetComponent<PlayerMovement>().shopIsActive)
        {
            _Ammo -= 1;
            _FireRate = 0;
            photonView.RPC("RPC_Shoot", RpcTarget.All);
        }

        if (Input.GetKey(KeyCode.Mouse0) && photonView.IsMine && _FireRate >= fireRate && _Ammo > 0 && !reloading && transform.root.GetComponent<PlayerMovement>().teamChosen == true && fullAuto && !transform.root.GetComponent<PlayerMovement>().shopIsActive)
        {
            _Ammo -= 1;
            _FireRate = 0;
            photonView.RPC("RPC_Shoot", RpcTarget.All);


        }

        if (photonView.IsMine)
        {
            if (!jumpScopeAllowed)
            {
                // Aiming eases position, rotation and field of view toward adsPos by adsSpeed ×
                // deltaTime each frame. Releasing the button or reloading eases them back to
                // hipPos and normalFov.
                if (Input.GetKey(KeyCode.Mouse1) && !reloading && !jumpScopeAllowed)
                {
                    transform.position = Vector3.Lerp(transform.position, adsPos.position, adsSpeed * Time.deltaTime);
                    transform.rotation = Quaternion.Lerp(transform.rotation, adsPos.rotation, adsSpeed * Time.deltaTime);
                    cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, adsFov, adsSpeed * Time.deltaTime);

                }

                else
                {
                    transform.position = Vector3.Lerp(transform.position, hipPos.position, adsSpeed * Time.deltaTime);
                    transform.rotation = Quaternion.Lerp(transform.rotation, hipPos.rotation, adsSpeed * Time.deltaTime);
                    cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, normalFov, adsSpeed * Time.deltaTime);

                }
            }
            

            
        }

        //for jump scope
        
        if(photonView.IsMine)
        {
            if(jumpScopeAllowed)
            {
                if (Input.GetKey(KeyCode.Mouse1) && !reloading && jumpScopeAllowed)
                {
                    transform.position = Vector3.Lerp(transform.position, adsPos.position, adsSpeed * Time.deltaTime);
                    transform.rotation = Quaternion.Lerp(transform.rotation, adsPos.rotation, adsSpeed * Time.deltaTime);
                    cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, adsFov, adsSpeed * Time.deltaTime);

                }

                else
                {
                    transform.position = Vector3.Lerp(transform.position, hipPos.position, adsSpeed * Time.deltaTime);
                    transform.rotation = Quaternion.Lerp(transform.rotation, hipPos.rotation, adsSpeed * Time.deltaTime);
                    cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, normalFov, adsSpeed * Time.deltaTime);
                }
            }
        }
        
    }

    [PunRPC]
    public void RPC_Shoot()
    {
        
        shotSound.PlayOneShot(shotSoundClip);


        // Spread drops to zero while the right mouse button is held on the client running this
        // RPC, and the old value is put back at the end.
        float _spread = spread;

        if(Input.GetKey(KeyCode.Mouse1))
        {
            spread = 0;
        }

        // Each axis gets an offset in [-spread, spread] added to the camera's forward vector, so a
        // larger spread scatters shots wider.
        float x = Random.Range(-spread, spread);
        float y = Random.Range(-spread, spread);
        float z = Random.Range(-spread, spread);

        Vector3 dir = fpsCam.forward + new Vector3(x, y, z);

        Debug.Log("shot");

        // The muzzle flash is spawned locally on each client and parented to the gun.
        GameObject flash = Instantiate(muzzleFlash, gunPoint.position, gunPoint.rotation);
        flash.transform.parent = transform;


        RaycastHit hit;

        // Only the owner raycasts, so damage and the networked trail happen once per shot rather
        // than once per client.
        if (Physics.Raycast(fpsCam.position, dir, out hit) && photonView.IsMine )
        {
            
            Debug.Log(fpsCam.gameObject.name);
            Debug.Log(hit.transform.name);

            GameObject trail = PhotonNetwork.Instantiate(bulletTrail.name, gunPoint.position, gunPoint.rotation);
            trail.transform.LookAt(hit.point);

            GuardScript target = hit.transform.GetComponent<GuardScript>();
            // _target keeps the GuardScript of the last hit, or null when the hit object had none.
            _target = target;  

            if (target != null)
            {
                // The shooter's root object is passed along with the damage.
                target.TakeDamage(damage, transform.root.gameObject);
                hitMarker(hit.point);
            }
        }

        spread = _spread;
    }

    public   void hitMarker(Vector3 pos)
    {
        // The marker is spawned locally at the hit point and turned to face the gun, and its child
        // "dmg" text shows the damage.
        GameObject marker = Instantiate(damageMarkerCanvas, pos, Quaternion.identity);

        marker.transform.LookAt(transform.position);

        marker.transform.Find("dmg").GetComponent<TMP_Text>().text = damage.ToString();
    }
}
