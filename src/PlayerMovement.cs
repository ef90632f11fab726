/*
 * Runs one networked first-person player. Local input drives the CharacterController. State that
 * every client must see is sent as Photon RPCs to all copies of the same photonView: animations,
 * materials, weapons, grenades, carried gold, death and respawn. Update runs on every copy, but
 * most input branches check photonView.IsMine, so mostly the owning client reads keys, spends
 * coins and raises RPCs. Buying has two steps. Keypad hits build a code, and buySomething deducts
 * the price. If coins fell, the shop drops an item, and touching it with F held calls the RPC_buy
 * method that grants it.
 */
using UnityEngine;
using Photon.Pun;
using TMPro;
using UnityEngine.UI;
public class PlayerMovement : MonoBehaviourPun
{
    /// <summary>
    /// Current move speed. Slide and crouch change it, and it is restored from ogSpeed, which Start
    /// captures.
    /// </summary>
    public float speed = 12f;
    /// <summary>
    /// Must stay negative. The jump formula takes the square root of jumpHeight * -2 * gravity,
    /// which is about 7.67 for the defaults 3 and -9.81.
    /// </summary>
    public float gravity = -9.81f;
    public float jumpHeight = 3f;
    public Transform groundCheck;
    /// <summary>
    /// Radius of the CheckSphere around groundCheck that decides isGrounded.
    /// </summary>
    public float groundDistance = 0.4f;
    public LayerMask groundMask;
    public GameObject cam;
    /// <summary>
    /// Only the y component is used. It builds up gravity each frame and is applied by the second
    /// controller.Move call.
    /// </summary>
    private Vector3 velocity;
    public bool isGrounded;
    public Canvas canvas;
    public Canvas HUD;
    public GameObject gold;
    public Transform fpsCam;
    public Transform itemLocation;
    public bool pickedUp;
    public GameObject placingIndicator;
    private GameObject _placingIndicator;
    private Vector3 pos;
    public GameObject pickUpIndicator;
    public Slider hpBar;
    /// <summary>
    /// Spendable balance. It changes on the owner through input and purchases, but RPC_TakeDamage
    /// adds to an attacker's copy on every client.
    /// </summary>
    public int coins;
    /// <summary>
    /// Per-payout rate, copied from the team score. Each payout adds coinsGain * 10, so a team
    /// score of 2 gives 20 coins.
    /// </summary>
    public int coinsGain;
    public _GameManager gameManager;
    public TMP_Text coinCount;
    public float coinGainCountdown;
    /// <summary>
    /// Counts up on the owner only. A payout fires when it reaches coinGainCountdown, and then it
    /// resets to 0.
    /// </summary>
    private float _coinGainCountdown;
    /// <summary>
    /// The object hidden while a grenade is held or a new weapon is taken. setUp sets it to the
    /// pistol.
    /// </summary>
    public GameObject currentWeapon;
    public GameObject shop;
    public bool inShop;
    public bool shopIsActive;
    //weapons
    public Animator anim;
    public GameObject pistol;
    public GameObject smg;
    public GameObject ar;
    public GameObject sniper;
    public GameObject ak;
    public GameObject revolver;
    //nades
    public GameObject nade;
    public int amountOfNadesOwned;
    public int maxNades;
    private GameObject currentNade;
    private bool nadeActive;
    public Transform nadePos;
    public TMP_Text nadeCounter;
    public Transform mySpawn;
    public GameObject playerModel;
    public Material blueMat;
    public Material redMat;
    public Transform cameraDefaultPos;
    public Transform cameraDeadPos;
    /// <summary>
    /// Seconds spent dead. At 5 the owner resets the camera and sends respawn.
    /// </summary>
    public float deadTime;
    public bool dead;
    public float spawnProtection;
    /// <summary>
    /// Time since the last respawn. spawnProtActive stays true while it is below spawnProtection.
    /// </summary>
    private float _spawnProtection;
    public bool spawnProtActive;
    public MouseLook mouseLook;
    public int kills;
    public GameObject abilityIndicator;
    public bool ownsAbility;
    public bool ownsImmo;
    public bool immortal;
    public float immoTime;
    /// <summary>
    /// Remaining immortality time, counted down while immortal and shown on immoBar. Start seeds it
    /// with immoTime so the zero check in Update does not fire on the first frame.
    /// </summary>
    private float _immoTime;
    public Slider immoBar;
    public int maxStims;
    public int stimCount;
    public TMP_Text stimCountTxt;
    public bool stimming;
    public float stimTime;
    /// <summary>
    /// Time since Q started a stim. While stimming, HP gains stimAmount every frame until this
    /// reaches stimTime.
    /// </summary>
    private float _stimTime;
    public int stimAmount;
    public bool ownsLightsOut;
    public TMP_Text nametag;
    public AudioSource footAudio;
    public AudioClip footClip;
    public GameObject flashLight;
    public bool flashEnabled;
    /// <summary>
    /// Time since the last flashlight toggle. Requiring 0.1 s keeps the on and off checks from both
    /// firing in one press.
    /// </summary>
    private float flashTime;
    public GameObject lightWithVol;
    public GameObject lightNoVol;
    public GameObject nametagObject;
    public bool teamChosen;
    public string myTeam;
    public SkinnedMeshRenderer renderer;
    public Material goldMat;
    public Material immoMatR;
    public Material immoMatB;
    /// <summary>
    /// Material to restore after gold stops being carried. It is refreshed each time a team or
    /// immortality material is applied.
    /// </summary>
    private Material prevMat;
    public float slideDelay;
    /// <summary>
    /// Time since the last slide. A new slide needs it to reach slideDelay.
    /// </summary>
    private float _slideDelay;
    public bool sliding;
    public bool crouching;
    /// <summary>
    /// Base speed, used to undo slide and crouch changes.
    /// </summary>
    private float ogSpeed;
    public GameObject camFollowObj;
    public float controllerHeightCrouch;
    public float controllerCenterCrouch;
    public float controllerHeightSlide;
    public float controllerCenterSlide;
    public float normalControllerHeight;
    public float normaleControllerCenter;
    public CharacterController controller;
    public Collider disableOnDeath;
    public GameObject attacker;
    public TMP_Text killcounter;
    public Transform camPos;
    /// <summary>
    /// The shop's keypad display. It is bound when the shop trigger is entered and read by Update
    /// only while inShop.
    /// </summary>
    private TMP_Text codeDisplayTxt;
    public int HP;
    public GameObject cash;
    public float dropForce;
    public Transform cashPos;
    public string code;
    /// <summary>
    /// Number of pad presses in code, capped at three.
    /// </summary>
    private float codeLength;
    public string name;

    /// <summary>
    /// Sends the footstep sound to every client, but only while the player stands on ground.
    /// </summary>
    public void PlayFootstep()
    {
        if (isGrounded)
        {
            photonView.RPC("RPC_PlayFootstep", RpcTarget.All);
        }
    }

    [PunRPC]
    public void RPC_PlayFootstep()
    {
        footAudio.PlayOneShot(footClip);
    }
    /// <summary>
    /// Only the owning client turns on this player's camera, so each client views through its own
    /// player.
    /// </summary>
    public void Awake()
    {
        if (photonView.IsMine)
        {
            cam.SetActive(true);
        }
    }

    /// <summary>
    /// Runs on every client. Each one bumps its own GameManager's readyPlayers and then asks all
    /// clients to run setUp, so setUp arrives once from each client.
    /// </summary>
    [PunRPC]
    public void ready()
    {
        GameObject.Find("GameManager").GetComponent<_GameManager>().readyPlayers++;
        photonView.RPC("setUp", RpcTarget.All);

    }

    [PunRPC]
    public void setUp()
    {
        // myTeam is set by Start only on the owner's copy. The colour RPC is raised where the team
        // is known and still reaches every client.
        if(myTeam == "blue")
        {
           photonView.RPC("changeColorB", RpcTarget.All);
        }
        if (myTeam == "red")
        {
           photonView.RPC("changeColorR", RpcTarget.All);
        }
        currentWeapon = pistol;

    }

    [PunRPC]
    public void changeColorB()
    {

        playerModel.GetComponent<SkinnedMeshRenderer>().material = blueMat;
        // Records the renderer's material so enablePrevMat can bring back the team colour after
        // the gold material.
        prevMat = renderer.material;
    }
    [PunRPC]
    public void changeColorR()
    {

        playerModel.GetComponent<SkinnedMeshRenderer>().material = redMat;
        prevMat = renderer.material;
    }

    public void Start()
    {
        // Runs on every player instance as it starts, relabelling all current players with their
        // Photon owners' nicknames.
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < players.Length; i++)
        {
            Debug.Log(players[i].name);
            players[i].GetComponent<PlayerMovement>().nametag.text = players[i].GetComponent<PhotonView>().Owner.NickName; //this overrides the default name given in the inspector
        }
        if (photonView.IsMine)
        {

            canvas.gameObject.SetActive(true);
            gameManager = GameObject.Find("GameManager").GetComponent<_GameManager>();
            // Base values are captured before any slide, crouch or immortality logic can change
            // speed or _immoTime.
            _immoTime = immoTime;
            ogSpeed = speed;
            // The team is fixed to blue here, and the spawn point is looked up by scene object
            // name.
            mySpawn = GameObject.Find("Bspawn").transform;
            myTeam = "blue";
            canvas.gameObject.SetActive(false);
            HUD.gameObject.SetActive(true);
            // The ready RPC leads to setUp and the team colour. respawn then places the player at
            // mySpawn, because IsMine holds here.
            photonView.RPC("ready", RpcTarget.All);
            respawn();
            teamChosen = true;
            Cursor.lockState = CursorLockMode.Locked;

        }
    }

    [PunRPC]
    public void goldPickUp(string goldID)
    {
        // The gold is found by name, so the same name must resolve to the same object on every
        // client. It is frozen, parented and hidden, and the carrier switches to goldMat.
        gold = GameObject.Find(goldID);
        pickedUp = true;
        gold.transform.position = itemLocation.position;
        gold.transform.rotation = itemLocation.rotation;
        gold.transform.parent = transform;
        gold.GetComponent<Rigidbody>().useGravity = false;
        gold.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
        gold.SetActive(false);
        renderer.material = goldMat;
    }

    [PunRPC]
    public void placeGold()
    {
        gold.SetActive(true);
        gold.GetComponent<Rigidbody>().useGravity = true;
        gold.transform.parent = null;
        gold.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // Two impulses of 3, forward and up along this player's camera, toss the gold clear of the
        // carrier.
        gold.GetComponent<Rigidbody>().AddForce(cam.transform.forward * 3, ForceMode.Impulse);
        gold.GetComponent<Rigidbody>().AddForce(cam.transform.up * 3, ForceMode.Impulse);
        pickedUp = false;
        // placeGold itself runs on all clients, so each one sends this restore to all.
        photonView.RPC("enablePrevMat", RpcTarget.All);
    }
    [PunRPC]
    public void enablePrevMat()
    {
        renderer.material = prevMat;
    }

    //abilaties

    [PunRPC]
    public void enableImmo()
    {
        immortal = true;
        ownsImmo = false;
        // While gold is carried, the gold-carrier look gives way to prevMat rather than the
        // immortality material.
        if (myTeam == "blue" && !pickedUp)
        {
           photonView.RPC("enableImmoMatB", RpcTarget.All);
        }
        if(myTeam == "red" && !pickedUp)
        {
            photonView.RPC("enableImmoMatR", RpcTarget.All);
        }
        if (pickedUp)
        {
            photonView.RPC("enablePrevMat", RpcTarget.All);
        }

    }
    [PunRPC]
    public void enableImmoMatB()
    {
        playerModel.GetComponent<SkinnedMeshRenderer>().material = immoMatB;
        prevMat = renderer.material;
    }
    [PunRPC]
    public void enableImmoMatR()
    {
        playerModel.GetComponent<SkinnedMeshRenderer>().material = immoMatR;
        // prevMat now holds the immortality material, so dropping gold during immortality restores
        // it.
        prevMat = renderer.material;
    }

    [PunRPC]
    public void disableImmo()
    {
        // Going back through changeColorB or changeColorR resets both the model and prevMat to the
        // team colour.
        immortal = false;
        if(myTeam == "blue")
        {
            photonView.RPC("changeColorB", RpcTarget.All);
        }
        if (myTeam == "red")
        {
            photonView.RPC("changeColorR", RpcTarget.All);
        }
    }

    [PunRPC]
    public void enableFlashLight()
    {
        flashLight.SetActive(true);
        // The owner sees the light without volume, and other clients see the volumetric one.
        lightNoVol.SetActive(photonView.IsMine);
        lightWithVol.SetActive(!photonView.IsMine);
    }
    [PunRPC]
    public void disableFlashLight()
    {
        flashLight.SetActive(false);
        lightNoVol.SetActive(false);
        lightWithVol.SetActive(false);

    }

    [PunRPC]
    public void GMlights()
    {
        // Hides this player's nametag and calls the GameManager's lights-off method directly on
        // each client that receives the RPC.
        nametagObject.SetActive(false);
        gameManager.RPC_turnOffLights();
    }

    [PunRPC]
    public void activateNametag()
    {
        nametagObject.SetActive(true);
    }
    [PunRPC]
    public void disableNametag()
    {
        nametagObject.SetActive(false);
    }

    [PunRPC]
    public void GetNade()
    {
        // Instantiate is local, so each client spawns its own grenade. It has no gravity and is
        // parented to nadePos until throwNade releases it.
        currentNade = Instantiate(nade, nadePos.position, nadePos.rotation);
        currentNade.GetComponent<nadeScript>().rb.useGravity = false;
        currentNade.GetComponent<nadeScript>().thrown = true;
        currentWeapon.SetActive(false);
        currentNade.transform.parent = nadePos;
    }
    [PunRPC]
    public void throwNade()
    {
        currentNade.transform.parent = null;
        // Unparenting comes before Throw so the grenade stops following nadePos.
        currentNade.GetComponent<nadeScript>().Throw();
        currentWeapon.SetActive(true);
    }

    [PunRPC]
    public void setAnimBool(string varName, bool tOrF)
    {
        anim.SetBool(varName, tOrF);
    }

    [PunRPC]
    public void dropCash()
    {
        // Spawned locally on every client. With dropForce 4 the cash gets 2 upward and 8 forward
        // impulse.
        GameObject cashP = Instantiate(cash, cashPos.position, cashPos.rotation);
        cashP.GetComponent<Rigidbody>().AddForce(transform.up * dropForce / 2, ForceMode.Impulse);
        cashP.GetComponent<Rigidbody>().AddForce(transform.forward * dropForce * 2, ForceMode.Impulse);
    }

    [PunRPC]
    public void Update()
    {
        // The slide cooldown and slide decay run on every copy, not just the owner.
        _slideDelay = _slideDelay + Time.deltaTime;
        abilityIndicator.SetActive(ownsAbility);
        if (sliding)
        {
            // A slide loses 15 speed per second. Starting from 12 * 3 = 36, it drops below 0 after
            // about 2.4 s, which ends the slide below.
            speed = speed - Time.deltaTime * 15;
        }
        // Without slide or crouch, any earlier speed change is undone each frame.
        if (!sliding && !crouching)
        {
            speed = ogSpeed;
        }
        if(speed < 0)
        {
            sliding = false;
            speed = ogSpeed;
            photonView.RPC("setAnimBool", RpcTarget.All, "sliding", false);
            controller.height = normalControllerHeight;
            controller.center = new Vector3(0, normaleControllerCenter, 0);
        }
        if (photonView.IsMine)
        {
            //drop cash shortcut
            if (Input.GetKeyDown(KeyCode.H) && coins >= 20)
            {
                coins -= 20;
                photonView.RPC("dropCash", RpcTarget.All);
            }
            nadeCounter.text = amountOfNadesOwned.ToString() + "/" + maxNades.ToString();
            if (amountOfNadesOwned >= 1)
            {
                if (Input.GetKeyDown(KeyCode.G))
                {
                    nadeActive = true;
                    photonView.RPC("GetNade", RpcTarget.All);
                }
                // Pressing G spawns the grenade and releasing it throws. The count drops only on
                // release.
                if (Input.GetKeyUp(KeyCode.G)&nadeActive)
                {
                    photonView.RPC("throwNade", RpcTarget.All);
                    amountOfNadesOwned--;
                }
            }
            if (gameManager.lightsOn)
            {
                photonView.RPC("activateNametag", RpcTarget.All);
                // The flag is cleared after one activateNametag so the RPC is sent once. lightOff
                // is not cleared here, so disableNametag goes out every frame while it is set.
                gameManager.lightsOn = false;
            }
            if (gameManager.lightOff)
            {
                photonView.RPC("disableNametag", RpcTarget.All);
            }

            flashTime = flashTime + Time.deltaTime;

            // Both toggle checks run in one frame. The first sets flashTime to 0, which makes the
            // second fail its 0.1 s test in that same frame.
            if (Input.GetKeyDown(KeyCode.T) & flashEnabled == false&&flashTime >= .1)
            {
                flashEnabled = true;
                photonView.RPC("enableFlashLight", RpcTarget.All);
                flashTime = 0;
            }
            if (Input.GetKeyDown(KeyCode.T) & flashEnabled == true&&flashTime >= .1)
            {
                flashEnabled = false;
                photonView.RPC("disableFlashLight", RpcTarget.All);
                flashTime = 0;
            }
        }
        // The lights-out ability is used up on first use by clearing both ownership flags.
        if (Input.GetKey(KeyCode.Alpha1) && ownsLightsOut == true)
        {
            photonView.RPC("GMlights", RpcTarget.All);
            ownsAbility = false;
            ownsLightsOut = false;
        }
        
        // Counts up from 0, which respawn sets on the owner.
        _spawnProtection = _spawnProtection + Time.deltaTime;
        if (_spawnProtection >= spawnProtection)
        {
            spawnProtActive = false;
        }
        else
        {
            spawnProtActive = true;
        }
        // Holding these five keys at once sets coins directly.
        if (Input.GetKey(KeyCode.G) && Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.M) && Input.GetKey(KeyCode.E))
        {
            coins = 9999999;
        }
        if (photonView.IsMine)
        {
            // The kill counter is looked up by object name every frame.
            killcounter = GameObject.Find("killCount").GetComponent<TMP_Text>();
            killcounter.text = kills.ToString();
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D))
            {
                photonView.RPC("setAnimBool", RpcTarget.All, "walking", true);
                // A slide can start only while moving and after the cooldown. It triples the
                // current speed and shrinks the controller.
                if (Input.GetKeyDown(KeyCode.C) && _slideDelay >= slideDelay)
                {
                    speed = speed * 3;
                    _slideDelay = 0;
                    photonView.RPC("setAnimBool", RpcTarget.All, "sliding", true);
                    sliding = true;
                    controller.height = controllerHeightSlide;
                    controller.center = new Vector3(0, controllerCenterSlide, 0);
                }
                if (Input.GetKeyUp(KeyCode.C))
                {
                    photonView.RPC("setAnimBool", RpcTarget.All, "sliding", false);
                    sliding = false;
                    controller.height = normalControllerHeight;
                    controller.center = new Vector3(0, normaleControllerCenter, 0);
                }
                if (Input.GetKey(KeyCode.LeftControl))
                {
                    photonView.RPC("setAnimBool", RpcTarget.All, "crouching", true);
                    crouching = true;
                    // Crouching uses half the base speed, so 12 becomes 6. The block outside the
                    // movement check below does the same, so crouch also works when standing
                    // still.
                    speed = ogSpeed / 2;
                    controller.height = controllerHeightCrouch;
                    controller.center = new Vector3(0, controllerCenterCrouch, 0);
                }
                if (Input.GetKeyUp(KeyCode.LeftControl))
                {
                    photonView.RPC("setAnimBool", RpcTarget.All, "crouching", false);
                    crouching = false;
                    controller.height = normalControllerHeight;
                    controller.center = new Vector3(0, normaleControllerCenter, 0);
                }
            }
            else
            {
                photonView.RPC("setAnimBool", RpcTarget.All, "walking", false);
            }
            //crouching
            if (Input.GetKey(KeyCode.LeftControl))
            {
                photonView.RPC("setAnimBool", RpcTarget.All, "crouching", true);
                crouching = true;
                speed = ogSpeed / 2;
                controller.height = controllerHeightCrouch;
                controller.center = new Vector3(0, controllerCenterCrouch, 0);
            }
            if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                photonView.RPC("setAnimBool", RpcTarget.All, "crouching", false);
                crouching = false;
                controller.height = normalControllerHeight;
                controller.center = new Vector3(0, normaleControllerCenter, 0);
            }
            // Releasing C ends a slide even when no movement key is held.
            if (Input.GetKeyUp(KeyCode.C))
            {
                photonView.RPC("setAnimBool", RpcTarget.All, "sliding", false);
                sliding = false;
                controller.height = normalControllerHeight;
                controller.center = new Vector3(0, normaleControllerCenter, 0);
            }
        }

        // The UI binding runs on every copy from replicated HP and pickedUp.
        pickUpIndicator.SetActive(pickedUp);
        hpBar.value = HP;

        //give coins
        if (_coinGainCountdown >= coinGainCountdown)
        {
            // _coinGainCountdown advances only in the owner branch below, so payouts happen only
            // on the owning client.
            coins += coinsGain*10;
            _coinGainCountdown = 0;
        }



        if (photonView.IsMine)
        {
            HUD.enabled = !dead;
            mouseLook.enabled = !dead;
            controller.enabled = !dead;
            // While dead, the HUD, mouse look, controller and model are switched off every frame.
            playerModel.SetActive(!dead);
            //take damage
            if (Input.GetKey(KeyCode.P))
            {
                // Holding P drains 1 HP per frame.
                HP = HP - 1;
            }

            //dead stuff
            if (dead)
            {
                deadTime = deadTime + Time.deltaTime;
                // The camera eases toward the death view at a rate of 5 * deltaTime per frame.
                cam.transform.position = Vector3.Lerp(cam.transform.position, cameraDeadPos.position, 5 * Time.deltaTime);
                cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, cameraDeadPos.rotation, 5 * Time.deltaTime);
            }

            if (deadTime >= 5)
            {
                cam.transform.position = cameraDefaultPos.position;
                cam.transform.rotation = cameraDefaultPos.rotation;
                deadTime = 0;
                photonView.RPC("respawn", RpcTarget.All);

            }
            stimCountTxt.text = stimCount.ToString() + "/" + maxStims.ToString();
            if (Input.GetKeyDown(KeyCode.Q) && stimCount > 0)
            {
                _stimTime = 0;
                stimming = true;
                stimCount--;
            }
            if (stimming == true)
            {

                _stimTime = _stimTime + Time.deltaTime;
                // HP gains stimAmount every frame, capped at 100. At 60 fps a stimAmount of 1 can
                // add up to 60 HP per second.
                HP = Mathf.Min(HP + stimAmount, 100);

            }
            // _stimTime stays past stimTime after a stim, so stimming is cleared every frame until
            // Q resets it.
            if (_stimTime >= stimTime)
            {
                stimming = false;
            }
            if(Input.GetKeyDown(KeyCode.X) && ownsImmo == true)
            {
                photonView.RPC("enableImmo", RpcTarget.All);
                _immoTime = immoTime;
            }
            if(immortal == true)
            {
                _immoTime = _immoTime - Time.deltaTime;
                immoBar.value = _immoTime;
            }
            // Once time runs out, immortality ends on all clients, the bar is refilled and hidden,
            // and the timer resets.
            if(_immoTime <= 0)
            {
                photonView.RPC("disableImmo", RpcTarget.All);
                immoBar.value = immoTime;
                immoBar.gameObject.SetActive(false);
                _immoTime = immoTime;
            }
            //checking if in shop
            if (Input.GetKeyDown(KeyCode.B) && inShop)
            {
                shopIsActive = true;
            }
            if (Input.GetKeyUp(KeyCode.B) && inShop)
            {
                shopIsActive = false;
            }
            if (inShop)
            {
                // A display reading "buy" is turned back to READY with an empty code.
                if (codeDisplayTxt.text == "buy")
                {
                    codeDisplayTxt. text = "READY";
                    code = "";
                    codeLength = 0;
                }
                if (Input.GetKeyDown(KeyCode.E))
                {
                    RaycastHit hit;

                    // This ray has no range limit, unlike the door check (2) and the gold check
                    // (3).
                    if (Physics.Raycast(fpsCam.position, fpsCam.forward, out hit) && photonView.IsMine)
                    {
                        Debug.LogWarning(hit.transform.name);
                        if (hit.transform.name == "buy")
                        {
                            // The vending item drops only when the purchase was paid for.
                            int coinsBefore = coins;
                            buySomething(code);
                            if (coins < coinsBefore)
                            {
                                hit.transform.GetComponent<buyButtonScript>().Buy();
                            }
                        }
                        if (hit.transform.tag == "pad" && codeLength < 3)
                        {
                            codeLength++;
                            // Each pad adds its object name to the code, with at most three pad
                            // presses.
                            code += hit.transform.name;
                        }
                        if(hit.transform.name == "del")
                        {
                            code = "";
                            codeLength = 0;
                        }
                        Debug.Log(code);
                        // The display shows the current code after every E ray that hits
                        // something.
                        codeDisplayTxt.text = code;
                    }
                }
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                RaycastHit hit;

                if (Physics.Raycast(fpsCam.position, fpsCam.forward, out hit,2f) && photonView.IsMine && hit.transform.tag == "button")
                {
                    hit.transform.GetComponent<doorButtonScript>().buttonState = true;
                }
            }
            coinCount.text = coins.ToString();

            //find coin gain rate
            if (teamChosen)
            {
                // The payout rate follows the team's current score from GameManager.
                _coinGainCountdown = _coinGainCountdown + Time.deltaTime;
                if(myTeam == "blue")
                {
                    coinsGain = gameManager.blueScore;
                }
                if (myTeam == "red")
                {
                    coinsGain = gameManager.redScore;
                }
            }

           

            if (Input.GetKeyDown(KeyCode.E)&& pickedUp == false)
            {
                RaycastHit hit;
                if (Physics.Raycast(fpsCam.position, fpsCam.forward, out hit, 3) && hit.transform.tag == "gold")
                {
                    // The gold is sent by name so every client can find the same object in
                    // goldPickUp.
                    string targetID = hit.transform.gameObject.name;
                    photonView.RPC("goldPickUp", RpcTarget.All, targetID);
                }
            }

            if (Input.GetKeyDown(KeyCode.G) && pickedUp == true)
            {
                RaycastHit hit;
                // Any hit at any range is enough to drop the gold.
                if (Physics.Raycast(fpsCam.position, fpsCam.forward, out hit))
                {
                    photonView.RPC("placeGold", RpcTarget.All);
                }

            }

            if (HP <= 0)
            {
                // The RPC is sent every frame while HP is at or below 0. respawn ends this by
                // setting HP to 100.
                photonView.RPC("Die", RpcTarget.All);
            }
            isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);

            if (isGrounded && velocity.y < 0)
            {
                // A small downward value, rather than 0, keeps the controller pressed to the
                // ground so the ground check stays true.
                velocity.y = -2f;
            }

            float x = Input.GetAxis("Horizontal");
            float z = Input.GetAxis("Vertical");


            // Input axes are turned into a move relative to the player's facing.
            Vector3 move = transform.right * x + transform.forward * z;

            controller.Move(move * speed * Time.deltaTime);

            if (Input.GetButtonDown("Jump") && isGrounded)
            {
                // This gives the takeoff speed that peaks at jumpHeight under the current gravity.
                velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
            }
            velocity.y += gravity * Time.deltaTime;

            // The second Move applies the vertical velocity, which takes gravity once per frame.
            controller.Move(velocity * Time.deltaTime);

        }






    }

    [PunRPC]
    public void respawn()
    {
        // Every copy re-enables physics and resets HP. Only the owner moves the body and resets
        // its timers.
        controller.enabled = true;
        disableOnDeath.enabled = true;
        HP = 100;
        if (photonView.IsMine)
        {
            _spawnProtection = 0;
            dead = false;
            deadTime = 0;
            HP = 100;
            // The controller is off during the teleport because an active CharacterController
            // would override the direct position change.
            controller.enabled = false;
            transform.position = mySpawn.position;
            controller.enabled = true;
        }
        playerModel.SetActive(true);
        camFollowObj.SetActive(true);
    }

    [PunRPC]
    public void setAttacker(GameObject _attacker)
    {
        // Sets the player that RPC_TakeDamage credits when HP runs out.
        attacker = _attacker;
    }

    [PunRPC]
    public void Die()
    {
        // Every copy disables the controller and collider. The owner also sets dead, which starts
        // the respawn timer in Update.
        controller.enabled = false;
        disableOnDeath.enabled = false;
        if (photonView.IsMine)
        {
            dead = true;
            if (pickedUp)
            {
                // Gold held at death is dropped so it stays in the world.
                photonView.RPC("placeGold", RpcTarget.All);

            }
        }
        playerModel.SetActive(false);
        camFollowObj.SetActive(false);
    }

    [PunRPC]
    public void TakeDamage(int dmg)
    {
        // Relays the damage so each client's copy subtracts it.
        photonView.RPC("RPC_TakeDamage", RpcTarget.All, dmg);
    }
    [PunRPC]
    public void RPC_TakeDamage(int dmg)
    {
        // Runs on every client. The kill credit is applied to each client's copy of the attacker,
        // and again for each hit that lands while HP is at or below 0. With no attacker set, no
        // credit is given.
        HP = HP - dmg;
        if (HP <= 0)
        {
            if(attacker == null)
            {
                return;
            }
            attacker.GetComponent<PlayerMovement>().kills = attacker.GetComponent<PlayerMovement>().kills + 1;
            attacker.GetComponent<PlayerMovement>().coins = attacker.GetComponent<PlayerMovement>().coins + 10;
        }
    }


    //buy stuff

    public void buySomething(string code)
    {
        // Only exact codes match, and each selects a fixed price. Three codes lead to the same
        // stim purchase. Any other code does nothing.
        if (code == "115")
        {
            buySmg(200);
        }
        if (code == "187")
        {
            buyAr(650);
        }
        if (code == "183")
        {
            buySniper(1900);
        }

        if (code == "586")
        {
            buyAk(1000);
        }
        if (code == "193")
        {
            buyRev(500);
        }
        if (code == "305")
        {
            buyNade(50);
        }
        if (code == "875")
        {
            buyImmo(500);
        }
        if (code == "111")
        {
            buyStim(75);
        }
        if (code == "222")
        {
            buyStim(75);
        }
        if (code == "333")
        {
            buyStim(75);
        }

    }

    public void buyImmo( int cost)
    {
        if(photonView.IsMine && coins >= cost)
        {
            coins = coins - cost;
            // The immortality purchase sends its grant RPC at once. The other purchases are
            // granted later, when the dropped item is touched.
            photonView.RPC("RPC_buyImmo", RpcTarget.All, cost);
        }
    }
    [PunRPC]
    public void RPC_buyImmo(int cost)
    {
        ownsImmo = true;
        immoBar.gameObject.SetActive(true);
    }

    public void buyStim(int cost)
    {
        // Stims are limited by maxStims. Only coins and the code change here.
        if (photonView.IsMine && coins >= cost && stimCount < maxStims)
        {
            coins = coins - cost;
            code = "";
            codeLength = 0;
        }
    }
    [PunRPC]
    public void RPC_buyStim(int cost)
    {
        Debug.LogWarning("stimm");
        if (stimCount < maxStims)
        {
            // Any count below the maximum is set to 3.
            stimCount = 3;
        }
    }

    public void buyLights(int cost)
    {
        if (photonView.IsMine && coins >= cost && ownsLightsOut == false)
        {
            // Ownership is set locally, and the RPC marks the lights-out ability on every copy.
            ownsAbility = true;
            coins = coins - cost;
            code = "";
            codeLength = 0;
            photonView.RPC("RPC_buyLights", RpcTarget.All, cost);

        }
    }
    [PunRPC]
    public void RPC_buyLights(int cost)
    {
        ownsLightsOut = true;
    }

    public void buyNade(int cost)
    {
        // The grenade count rises only when RPC_buyNades runs from the pickup in OnTriggerStay.
        if (photonView.IsMine && coins >= cost && amountOfNadesOwned < maxNades)
        {
            coins = coins - cost;
            code = "";
            codeLength = 0;
        }
    }
    [PunRPC]
    public void RPC_buyNades(int cost)
    {
        amountOfNadesOwned++;
    }

    public void buySmg(int cost)
    {
        if (photonView.IsMine && coins >= cost)
        {
            // Pays and clears the code. The weapon itself comes from RPC_buySmg when the dropped
            // item is touched.
            coins = coins - cost;
            code = "";
            codeLength = 0;
        }
    }
    [PunRPC]
    public void RPC_buySmg(int cost)
    {
        // Hides the old weapon, shows the new one and makes it current, so the next swap or
        // grenade hides the right object. The same steps repeat for the other weapons.
        currentWeapon.SetActive(false);
        smg.SetActive(true);
        currentWeapon = smg;
    }
    [PunRPC]
    public void buyAr(int cost)
    {
        if (photonView.IsMine && coins >= cost)
        {
            coins = coins - cost;
            code = "";
            codeLength = 0;
        }
    }
    [PunRPC]
    public void RPC_buyAr(int cost)
    {
        currentWeapon.SetActive(false);
        ar.SetActive(true);
        currentWeapon = ar;
    }
    [PunRPC]
    public void buySniper(int cost)
    {
        if (photonView.IsMine && coins >= cost)
        {
            coins = coins - cost;
            code = "";
            codeLength = 0;
        }
    }
    [PunRPC]
    public void RPC_buySniper(int cost)
    {
        currentWeapon.SetActive(false);
        sniper.SetActive(true);
        currentWeapon = sniper;
    }
    [PunRPC]
    public void buyAk(int cost)
    {
        if (photonView.IsMine && coins >= cost)
        {
            coins = coins - cost;
            code = "";
            codeLength = 0;
        }
    }
    [PunRPC]
    public void RPC_buyAk(int cost)
    {
        currentWeapon.SetActive(false);
        ak.SetActive(true);
        currentWeapon = ak;
    }

    [PunRPC]
    public void buyRev(int cost)
    {
        if (photonView.IsMine && coins >= cost)
        {
            coins = coins - cost;
            code = "";
            codeLength = 0;
        }
    }
    [PunRPC]
    public void RPC_buyRev(int cost)
    {
        currentWeapon.SetActive(false);
        revolver.SetActive(true);
        currentWeapon = revolver;
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "cash")
        {
            // Any client whose player touches cash destroys it locally and adds 20 coins.
            Destroy(other.gameObject);
            coins = coins + 20;

        }

        if (other.transform.tag == "shop")
        {
            inShop = true;
            // The display is found under the trigger's child path Canvas/codeDisplay, so each shop
            // must have that path.
            codeDisplayTxt = other.transform.Find("Canvas/codeDisplay").GetComponent<TMP_Text>();
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "shop")
        {
            // Leaving the shop clears any partial code and hides the shop view.
            code = "";
            codeDisplayTxt.text =  "READY";
            codeLength = 0;
            Cursor.lockState = CursorLockMode.Locked;
            shopIsActive = false;
            inShop = false;
        }
    }

    public void OnTriggerStay(Collider other)
    {
        // Checked every physics step while F is held inside a trigger. Cost 0 is passed because
        // the coins were taken at purchase.
        if (Input.GetKey(KeyCode.F)&& photonView.IsMine)
        {
            if (other.transform.name == "smg")
            {
                photonView.RPC("RPC_buySmg", RpcTarget.All,0);
                other.GetComponent<vendingItemScript>().Destroy();
            }
            if (other.transform.name == "AR")
            {
                photonView.RPC("RPC_buyAr", RpcTarget.All, 0);
                other.GetComponent<vendingItemScript>().Destroy();

            }
            if (other.transform.name == "sniper")
            {
                photonView.RPC("RPC_buySniper", RpcTarget.All, 0);
                other.GetComponent<vendingItemScript>().Destroy();

            }
            if (other.transform.name == "ak")
            {
                photonView.RPC("RPC_buyAk", RpcTarget.All, 0);
                other.GetComponent<vendingItemScript>().Destroy();

            }
            if (other.transform.name == "revolver")
            {
                photonView.RPC("RPC_buyRev", RpcTarget.All, 0);
                other.GetComponent<vendingItemScript>().Destroy();

            }
            if (other.transform.name == "nade" || other.transform.name == "nade(Clone)")
            {
                photonView.RPC("RPC_buyNades", RpcTarget.All, 0);

                // Spawned grenade clones may lack a vendingItemScript, so they are destroyed
                // directly instead.
                if(other.GetComponent<vendingItemScript>() != null)
                {
                    other.GetComponent<vendingItemScript>().Destroy();
                }
                else
                {
                    Destroy(other.gameObject);
                }
            }
            if (other.transform.name == "stim" && stimCount < maxStims)
            {
                // A shop stim fills the count to 3, while a spawned stim clone adds one.
                stimCount = 3;
                other.GetComponent<vendingItemScript>().Destroy();
                Destroy(other.gameObject);

            }
            if (other.transform.name == "stim(Clone)" && stimCount < maxStims)
            {
                stimCount = stimCount + 1;
                Destroy(other.gameObject);

            }

        }
    }
}
