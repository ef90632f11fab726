// Stands in for the scene and prefab assets: builds the scenes MainMenu and Game, with the objects
// the scripts look up and the references the editor would have set, and registers the prefabs.
using System.Reflection;
using Photon.Chat.UtilityScripts;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// This is the ground's layer number. The player's groundMask is 1 &lt;&lt; 8 = 256, so its
    /// ground check sees only objects on this layer.
    /// </summary>
    const int Ground = 8;
    /// <summary>
    /// These prefabs are built in Game and reused by Player. Game must assign cash, grenade, flash,
    /// trail and marker before it calls Player, or the player and its guns would hold nulls.
    /// </summary>
    static GameObject cash, flash, trail, marker, grenade;

    /// <summary>
    /// The engine runs a builder when the scene of that name loads, so these keys must match the
    /// names given to LoadScene and LoadLevel.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["Game"] = Game;
    }

    /// <summary>
    /// The parent is set before the position, so x, y and z are relative to the parent: a child
    /// made at (0, 0.6, 0) under a root at height 1 sits at 1.6. Activity is set last, on this
    /// object only; a child of an inactive object is still inactive in the hierarchy.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        o.SetActive(active);
        return o;
    }

    static T Make<T>(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) where T : Component, new() =>
        Obj(name, parent, x, y, z).AddComponent<T>();

    // A private [SerializeField] field, as the editor sets it.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

    /// <summary>
    /// Listeners run in the order given, so the settings Apply button saves the sensitivity before
    /// the name.
    /// </summary>
    static void Button(GameObject o, params UnityAction[] calls)
    {
        Button button = o.AddComponent<Button>();
        foreach (UnityAction call in calls) button.onClick.AddListener(call);
    }

    /// <summary>
    /// Returns the collider so a caller can move its center or keep it, as the ground and vending
    /// items do.
    /// </summary>
    static BoxCollider Box(GameObject o, float x, float y, float z, bool trigger = false)
    {
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        return box;
    }

    // A prefab that removes itself after maxTime seconds.
    static GameObject Temporary(string name, float maxTime)
    {
        GameObject o = Obj(name);
        o.AddComponent<countDownDelete>().maxTime = maxTime;
        return o;
    }

    /// <summary>
    /// A pickup is a small trigger box with a Rigidbody.
    /// </summary>
    static GameObject Loot(string name)
    {
        GameObject o = Obj(name);
        Box(o, 0.3f, 0.1f, 0.3f, true);
        o.AddComponent<Rigidbody>();
        return o;
    }

    /// <summary>
    /// Keeps the menu's open flag and its object's activity in step from the start.
    /// </summary>
    static Menu MakeMenu(string name, bool open)
    {
        Menu menu = Make<Menu>(name);
        menu.menuName = name;
        menu.open = open;
        menu.gameObject.SetActive(open);
        return menu;
    }

    /// <summary>
    /// Only the loading menu starts open; the launcher opens the title menu once it has joined the
    /// lobby.
    /// </summary>
    static void MainMenu()
    {
        MenuManager menuManager = Make<MenuManager>("MenuManager");
        Menu loading = MakeMenu("loading", true), title = MakeMenu("title", false), settings = MakeMenu("settings", false);
        Set(menuManager, "menus", new[] { loading, title, settings });

        // The room-list entry is built once as a template. Its button calls the template's own
        // OnCLick, and cloning remaps that listener to the copy's RoomListItem, so each listed
        // room answers for itself. Making it a prefab takes it out of the scene, so the template
        // itself never runs.
        GameObject item = Obj("RoomListItem");
        RoomListItem roomListItem = item.AddComponent<RoomListItem>();
        Set(roomListItem, "text", Make<TMP_Text>("Text", item));
        Button(item, roomListItem.OnCLick);
        Engine.Prefab(item);

        Launcher launcher = Make<Launcher>("Launcher");
        // The launcher's fields are private serialized ones, so they go in through Set. The input
        // and the list live under the title menu and are active only while it is open.
        Set(launcher, "roomNameInputField", Make<TMP_InputField>("RoomNameInput", title.gameObject));
        Set(launcher, "roomListContent", Obj("RoomListContent", title.gameObject).transform);
        Set(launcher, "roomListItemPrefab", item);
        Button(Obj("CreateRoomButton", title.gameObject), launcher.CreateRoom);
        Button(Obj("SettingsButton", title.gameObject), () => menuManager.OpenMenu(settings));

        sensSetting sens = settings.gameObject.AddComponent<sensSetting>();
        sens.sensSlider = Make<Slider>("SensSlider", settings.gameObject);
        sens.sensSlider.maxValue = 500;
        sens.sensText = Make<TMP_Text>("SensText", settings.gameObject);
        changeName nameSetting = settings.gameObject.AddComponent<changeName>();
        nameSetting.nameInput = Make<TMP_InputField>("NameInput", settings.gameObject);
        Button(Obj("ApplyButton", settings.gameObject), sens.ApplySettings, nameSetting.ApplySettings);
        Button(Obj("BackButton", settings.gameObject), () => menuManager.OpenMenu(title));

        // The chat panel only gives the chat scripts the objects they use. Each channel entry is a
        // Selectable whose label shows the channel name.
        GameObject chat = Obj("ChatPanel");
        chat.AddComponent<EventSystemSpawner>();
        chat.AddComponent<ChatGui>().CurrentChannelText = Make<Text>("CurrentChannel", chat);
        chat.AddComponent<ChatAppIdCheckerUI>().Description = Make<Text>("AppIdWarning", chat);
        Obj("DeleteOnStart", chat).AddComponent<OnStartDelete>();
        foreach (string channel in new[] { "general", "help" })
        {
            GameObject o = Obj(channel, chat);
            o.AddComponent<ChannelSelector>().Channel = channel;
            Text label = Make<Text>("Label", o);
            label.text = channel;
            label.gameObject.AddComponent<TextButtonTransition>().Selectable = o.AddComponent<Selectable>();
        }
    }

    static void Game()
    {
        GameObject ground = Obj("Ground");
        ground.layer = Ground;
        // A 200 by 1 by 200 box centred half a unit down, so its top face lies at y = 0 and spans
        // -100..100 in x and z.
        Box(ground, 200, 1, 200).center = new Vector3(0, -0.5f, 0);
        // A player placed here has its camera, 0.6 above the root, at height 1.6.
        GameObject spawn = Obj("Bspawn", null, 0, 1, 0);
        // These are found by name; Status reads the ammo counter's text.
        Make<TMP_Text>("killCount");
        Make<TMP_Text>("ammoCounter");

        // These effects remove themselves: the flash after 0.1 s, the trail after 0.2 s, and the
        // damage marker and explosion after 1 s.
        flash = Temporary("muzzleFlash", 0.1f);
        trail = Temporary("bulletTrail", 0.2f);
        marker = Temporary("damageMarker", 1);
        Make<TMP_Text>("dmg", marker);
        GameObject explosion = Temporary("explosion", 1), nadeLoot = Loot("nade"), stimLoot = Loot("stim");
        cash = Loot("cash");
        cash.tag = "cash";
        // The grenade has a 3 s fuse, a radius of 5 and the explosion prefab. Its hand objects
        // carry the same lHand and rHand tags as the guns' grips.
        grenade = Obj("grenade");
        nadeScript nade = grenade.AddComponent<nadeScript>();
        nade.rb = grenade.AddComponent<Rigidbody>();
        nade.dropForce = 4;
        nade.timer = 3;
        nade.radius = 5;
        nade.explo = explosion;
        nade.lHand = Obj("LeftHand", grenade);
        nade.rHand = Obj("RightHand", grenade);
        nade.lHand.tag = "lHand";
        nade.rHand.tag = "rHand";
        nade.audioSource = Obj("Audio", grenade);
        nade.exploSource = nade.audioSource.AddComponent<AudioSource>();
        // All of these become prefabs, leaving the scene and kept by name.
        foreach (GameObject prefab in new[] { flash, trail, marker, explosion, nadeLoot, stimLoot, cash, grenade }) Engine.Prefab(prefab);

        _GameManager gameManager = Make<_GameManager>("GameManager");
        gameManager.gameObject.AddComponent<PhotonView>();
        // This must come after the prefab fields above are set, because Player copies them into
        // the player prefab.
        gameManager.playerPrefab = Player();
        gameManager.spawnpoints = new[] { spawn };
        gameManager.crosshair = Obj("Crosshair");
        // The end screen starts hidden, and Status reports the match as over once it is active.
        // The return button sits inside it, so it can only be found while the end screen shows.
        gameManager.endScreen = Obj("EndScreen", active: false);
        Button(Obj("ReturnToMenuButton", gameManager.endScreen), gameManager.returnToMenu);
        gameManager.matchTimertxt = Make<TMP_Text>("MatchTimer");
        gameManager.matchTimerMin = 5;
        gameManager.lightMat = new Material("lamp");
        // Three lights hang 4 units up. With them the manager gets the lamp material and a 10 s
        // light timer, and Status shows when its lights are out.
        gameManager.lightSources = new[] { Obj("Light", null, -5, 4, 0), Obj("Light", null, 5, 4, 0), Obj("Light", null, 0, 4, -10) };
        gameManager.lightTimer = 10;

        // The gold's centre is 0.25 up, so its 0.5 box spans y 0 to 0.5 and rests on the ground,
        // 2.5 from the spawn. The blue home is 8 units from the origin along x and the red one 40
        // units the other way.
        GameObject gold = Obj("gold", null, 0, 0.25f, 2.5f);
        gold.tag = "gold";
        Box(gold, 0.5f, 0.5f, 0.5f);
        gold.AddComponent<PhotonView>();
        goldScript goldScript = gold.AddComponent<goldScript>();
        goldScript.rb = gold.AddComponent<Rigidbody>();
        goldScript.gameManager = gameManager;
        goldScript.neededDistance = 3;
        goldScript.dropForce = 3;
        goldScript.blueHome = Obj("BlueHome", null, -8, 0, 0).transform;
        goldScript.redHome = Obj("RedHome", null, 40, 0, 0).transform;

        // The door button sits at height 1.6, the camera height of a player at the spawn, 1.5 to
        // the side, so it can be faced from there.
        GameObject button = Obj("DoorButton", null, 1.5f, 1.6f, 0);
        button.tag = "button";
        Box(button, 0.2f, 0.2f, 0.2f);
        button.AddComponent<PhotonView>();
        doorButtonScript doorButton = button.AddComponent<doorButtonScript>();
        doorButton.mr = button.AddComponent<MeshRenderer>();
        doorButton.enabledMat = new Material("button on");
        doorButton.door = new[] { Obj("Door", null, 3, 2, 3) };
        Box(doorButton.door[0], 2, 4, 0.2f);

        // The guard stands 40 units from the spawn and patrols between x = -10 and x = 10 on that
        // line. It has 100 HP, and its cash and loot come from the nade and stim pickups.
        GameObject guard = Obj("Guard", null, 0, 1, 40);
        Box(guard, 1, 2, 1);
        guard.AddComponent<PhotonView>();
        GuardScript guardScript = guard.AddComponent<GuardScript>();
        guardScript.agent = guard.AddComponent<NavMeshAgent>();
        guardScript.HP = 100;
        guardScript.tier = 1;
        guardScript.maxDistance = 50;
        guardScript.StoppingDistance = 5;
        guardScript.lootChance = 3;
        guardScript.patrolPoints = new[] { Obj("PatrolPoint", null, -10, 1, 40).transform, Obj("PatrolPoint", null, 10, 1, 40).transform };
        // The guard's weapon aims from this eye, 0.6 above the guard's centre, much as a player's
        // gun aims from its camera.
        guardScript.eye = Obj("Eye", guard, 0, 0.6f, 0).transform;
        guardScript.cash = cash;
        guardScript.loot = new[] { nadeLoot, stimLoot };
        GameObject guardGun = Obj("GuardGun", guard, 0.4f, 0.2f, 0.5f);
        guardGun.AddComponent<PhotonView>();
        GuardWeaponScript weapon = guardGun.AddComponent<GuardWeaponScript>();
        weapon.guardScript = guardScript;
        weapon.fpsCam = guardScript.eye;
        weapon.damage = 10;
        weapon.ammo = 10;
        weapon.fireRate = 0.5f;
        weapon.spread = 0.02f;
        weapon.reloadSpeed = 2;
        weapon.bulletTrail = trail;
        weapon.muzzleFlash = flash;
        weapon.gunPoint = Obj("GunPoint", guardGun, 0, 0, 0.3f).transform;
        // One AudioSource serves both the shot and the reload sound.
        weapon.shotSound = weapon.reloadSound = guardGun.AddComponent<AudioSource>();
        weapon.anim = guardGun.AddComponent<Animation>();

        // The shop's trigger box, 8 by 3 by 8 around (0, 1.5, -10), spans x -4..4, y 0..3 and z
        // -14..-6. Status adds its code display while the player is marked as in the shop.
        GameObject shop = Obj("Shop", null, 0, 1.5f, -10);
        shop.tag = "shop";
        Box(shop, 8, 3, 8, true);
        TMP_Text codeDisplay = Make<TMP_Text>("codeDisplay", Obj("Canvas", shop, 0, 1, -3.5f));
        codeDisplay.text = "READY";
        // Twelve keypad objects stand half a unit apart from local x = -2.75: digits 0 to 9, then
        // del at 2.25 and buy at 2.75. Only the digits carry the pad tag, and the names double as
        // targets for the click command.
        string[] pads = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "del", "buy" };
        for (int i = 0; i < pads.Length; i++)
        {
            GameObject pad = Obj(pads[i], shop, -2.75f + 0.5f * i, 0.1f, -3.5f);
            pad.tag = i < 10 ? "pad" : "Untagged";
            Box(pad, 0.3f, 0.3f, 0.1f);
        }
        // The buy script goes on the buy key, found among the shop's children by name.
        buyButtonScript buy = shop.transform.Find("buy").gameObject.AddComponent<buyButtonScript>();
        // Each row pairs an item's name with the code to enter for it; the item objects take these
        // names.
        string[,] items = { { "smg", "115" }, { "AR", "187" }, { "sniper", "183" }, { "ak", "586" }, { "revolver", "193" }, { "nade", "305" }, { "stim", "111" } };
        buy.script = new vendingItemScript[items.GetLength(0)];
        for (int i = 0; i < buy.script.Length; i++)
        {
            // The items hang in a row from x = -3 to 3 at height 2.5. Gravity is off so they stay
            // put, and each has a disabled trigger box handed to its script as enableOnBuy.
            GameObject item = Obj(items[i, 0], null, -3 + i, 2.5f, -13.5f);
            item.AddComponent<PhotonView>();
            vendingItemScript vending = buy.script[i] = item.AddComponent<vendingItemScript>();
            vending.code = codeDisplay;
            vending.myCode = items[i, 1];
            vending.rb = item.AddComponent<Rigidbody>();
            vending.rb.useGravity = false;
            vending.enableOnBuy = Box(item, 0.6f, 0.3f, 0.6f, true);
            vending.enableOnBuy.enabled = false;
        }
    }

    /// <summary>
    /// The player tree is built once and handed to the game manager as its prefab.
    /// </summary>
    static GameObject Player()
    {
        GameObject root = Obj("Player");
        root.tag = "Player";
        root.AddComponent<PhotonView>();
        PlayerMovement p = root.AddComponent<PlayerMovement>();
        p.controller = root.AddComponent<CharacterController>();
        // The character controller doubles as the component switched off on death.
        p.disableOnDeath = p.controller;
        p.anim = root.AddComponent<Animator>();
        p.footAudio = root.AddComponent<AudioSource>();
        p.groundCheck = Obj("GroundCheck", root, 0, -1, 0).transform;
        p.groundMask = 1 << Ground;
        p.normalControllerHeight = 2;
        // Crouching and sliding share height 1 and centre -0.5, against a standing height of 2.
        p.controllerHeightCrouch = p.controllerHeightSlide = 1;
        p.controllerCenterCrouch = p.controllerCenterSlide = -0.5f;
        p.slideDelay = 1;
        p.spawnProtection = 3;
        p.HP = 100;
        p.coinGainCountdown = 10;
        p.maxNades = p.maxStims = 3;
        p.immoTime = 10;
        p.stimTime = 1;
        p.stimAmount = 1;
        p.dropForce = 4;
        p.cash = cash;
        p.nade = grenade;
        p.blueMat = new Material("blue");
        p.redMat = new Material("red");
        p.goldMat = new Material("gold");
        p.immoMatB = new Material("immortal blue");
        p.immoMatR = new Material("immortal red");

        // The camera starts inactive, as do the flashlight objects, the team canvas and the HUD. A
        // copy shows none of them until a script turns them on.
        GameObject camera = Obj("Camera", root, 0, 0.6f, 0, false);
        camera.AddComponent<PhotonView>();
        Camera cam = camera.AddComponent<Camera>();
        p.mouseLook = camera.AddComponent<MouseLook>();
        p.mouseLook.playerBody = root.transform;
        p.cam = camera;
        p.fpsCam = camera.transform;
        p.itemLocation = Obj("ItemLocation", camera, 0, 0, 1).transform;
        p.nadePos = Obj("NadePos", camera, 0.3f, -0.3f, 0.6f).transform;
        p.flashLight = Obj("FlashLight", camera, active: false);
        p.lightWithVol = Obj("LightWithVol", camera, active: false);
        p.lightNoVol = Obj("LightNoVol", camera, active: false);
        p.cameraDefaultPos = Obj("CameraDefaultPos", root, 0, 0.6f, 0).transform;
        // After death the camera position is 3 up and 3 behind the body, tilted 45 degrees down
        // onto it.
        p.cameraDeadPos = Obj("CameraDeadPos", root, 0, 3, -3).transform;
        p.cameraDeadPos.localRotation = Quaternion.Euler(45, 0, 0);
        p.cashPos = Obj("CashPos", root, 0, 0.5f, 1.5f).transform;
        p.playerModel = Obj("Model", root);
        p.renderer = p.playerModel.AddComponent<SkinnedMeshRenderer>();
        p.camFollowObj = Obj("CamFollow", root, 0, 0.6f, 0);
        p.nametagObject = Obj("Nametag", root, 0, 1.3f, 0);
        p.nametag = p.nametagObject.AddComponent<TMP_Text>();
        p.canvas = Obj("TeamCanvas", root, active: false).AddComponent<Canvas>();
        // The aim point is 10 units in front of the camera.
        Make<targetTargScript>("AimTarget", root).targ = Obj("AimPoint", camera, 0, 0, 10).transform;
        foreach (string side in new[] { "r", "l" })
        {
            GameObject arm = Obj(side + "Arm", root);
            arm.AddComponent<PhotonView>();
            arm.AddComponent<armTargetTarg>().side = side;
        }

        GameObject hud = Obj("HUD", root, active: false);
        p.HUD = hud.AddComponent<Canvas>();
        p.hpBar = Make<Slider>("HpBar", hud);
        p.coinCount = Make<TMP_Text>("Coins", hud);
        p.nadeCounter = Make<TMP_Text>("Nades", hud);
        p.stimCountTxt = Make<TMP_Text>("Stims", hud);
        p.immoBar = Make<Slider>("ImmoBar", hud);
        p.immoBar.gameObject.SetActive(false);
        p.abilityIndicator = Obj("AbilityIndicator", hud);
        p.pickUpIndicator = Obj("PickUpIndicator", hud);
        // One reload indicator serves all six guns.
        GameObject reload = Obj("ReloadIndicator", hud);
        reload.AddComponent<Slider>();

        GameObject holder = Obj("WeaponHolder", camera);
        weaponSway sway = holder.AddComponent<weaponSway>();
        // These are private serialized fields of the sway script, set as the editor would.
        Set(sway, "smooth", 8f);
        Set(sway, "swayMultiplier", 2f);
        // All guns share one hip and one aim position.
        Transform hip = Obj("HipPos", holder, 0.3f, -0.3f, 0.6f).transform, ads = Obj("AdsPos", holder, 0, -0.2f, 0.5f).transform;
        // The arguments after the indicator are damage, magazine size, full auto, fire rate,
        // reload seconds and active; the sniper, for example, does 90 damage with 5 rounds. Only
        // the pistol is active in the prefab.
        p.pistol = Gun("pistol", holder, hip, ads, cam, reload, 20, 12, false, 0.25f, 1.5f, true);
        p.smg = Gun("smg", holder, hip, ads, cam, reload, 12, 30, true, 0.1f, 2, false);
        p.ar = Gun("AR", holder, hip, ads, cam, reload, 18, 30, true, 0.12f, 2, false);
        p.sniper = Gun("sniper", holder, hip, ads, cam, reload, 90, 5, false, 1.5f, 3, false);
        p.ak = Gun("ak", holder, hip, ads, cam, reload, 25, 30, true, 0.1f, 2.5f, false);
        p.revolver = Gun("revolver", holder, hip, ads, cam, reload, 45, 6, false, 0.5f, 2, false);

        // The player is registered last, under the name Player, once all its children exist, so
        // the whole tree becomes the prefab.
        Engine.Prefab(root);
        return root;
    }

    static GameObject Gun(string name, GameObject holder, Transform hip, Transform ads, Camera cam, GameObject reload, int damage, int ammo, bool fullAuto, float fireRate, float reloadSpeed, bool active)
    {
        // Each gun object starts at the hip position.
        GameObject o = Obj(name, holder, hip.localPosition.x, hip.localPosition.y, hip.localPosition.z, active);
        o.AddComponent<PhotonView>();
        gunScript gun = o.AddComponent<gunScript>();
        gun.damage = damage;
        gun.ammo = ammo;
        gun.fullAuto = fullAuto;
        gun.fireRate = fireRate;
        gun.reloadSpeed = reloadSpeed;
        gun.spread = 0.02f;
        // The two grip points start inactive and are tagged for the right and the left hand.
        gun.grips = new[] { Obj("RightGrip", o, 0, -0.1f, 0, false), Obj("LeftGrip", o, 0, -0.1f, 0.2f, false) };
        gun.grips[0].tag = "rHand";
        gun.grips[1].tag = "lHand";
        gun.fpsCam = cam.transform;
        gun.cam = cam;
        gun.gunPoint = Obj("GunPoint", o, 0, 0, 0.3f).transform;
        gun.muzzleFlash = flash;
        gun.bulletTrail = trail;
        gun.damageMarkerCanvas = marker;
        gun.reloadIndicator = reload;
        gun.hipPos = hip;
        gun.adsPos = ads;
        gun.adsSpeed = 10;
        gun.adsFov = 40;
        gun.normalFov = 60;
        gun.shotSound = gun.reloadSound = o.AddComponent<AudioSource>();
        gun.anim = o.AddComponent<Animation>();
        return o;
    }
}
