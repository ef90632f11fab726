// The start: loads the main menu and plays the game from commands typed one per line (see
// README.md), printing a status line after each and the game's Debug lines as they come.
using System;
using System.Globalization;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Game log lines go straight to the console as they are written, so they appear above the
        // status line of the command whose frames produced them.
        Debug.Logged += Console.WriteLine;
        Host.Start();
        Console.WriteLine(Host.Status());
        string line;
        // ReadLine gives null at the end of input, which ends the program, so a piped file of
        // commands runs to its last line and stops.
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0) Console.WriteLine(Host.Run(line.Trim()));
        }
    }
}

// Plays the player's part: typed commands become input, clicks and frames. The tests use it too.
public static class Host
{
    /// <summary>
    /// Resets the shared static state a previous run may have left: the connection, the server's
    /// room list, saved prefs and held keys. The tests can then call it again and start from the
    /// same point. deltaTime is fixed at 0.02 s so each frame advances time by the same step and
    /// runs repeat exactly.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        PhotonNetwork.Disconnect();
        StandInServer.Rooms.Clear();
        PlayerPrefs.DeleteAll();
        Input.held.Clear();
        Time.deltaTime = 0.02f;
        SceneManager.LoadScene("MainMenu");
        // One frame after the load lets the menu's scripts start before the first status line is
        // printed.
        Engine.Frame();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    // An active object by name, or the button whose text shows that name (a room in the list).
    public static GameObject Find(string name) => GameObject.Find(name) ?? GameObject.FindGameObjectsWithTag("Untagged")
        .FirstOrDefault(o => o.GetComponent<Button>() != null && o.GetComponentInChildren<TMP_Text>()?.text == name);

    /// <summary>
    /// The local player is the first object tagged Player whose view is owned here. It is null in
    /// the menu, which is how Status tells the menu from the game.
    /// </summary>
    public static PlayerMovement Player() =>
        GameObject.FindGameObjectsWithTag("Player").Select(o => o.GetComponent<PlayerMovement>()).FirstOrDefault(p => p.photonView.IsMine);

    public static string Run(string line)
    {
        // Splits into at most three parts so the text after the target keeps its spaces: "type
        // RoomNameInput my room" gives type, RoomNameInput and "my room".
        string[] words = line.Split(' ', 3);
        string arg = words.Length > 1 ? words[1] : "";
        // The target is looked up for every command, even key and wait, whose argument names no
        // object; a null target only fails the when clauses that need one.
        GameObject target = Find(arg);
        // Cases are tried in order and the first whose when clause holds wins, so an object with
        // both a Button and a pointer handler gets the button click. A line whose clauses all fail
        // falls to default.
        switch (words[0])
        {
            case "type" when target?.GetComponent<TMP_InputField>() != null:
                target.GetComponent<TMP_InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            // Invariant culture keeps "0.5" a valid number whatever the machine's locale; an
            // unparsable value drops to the default case and changes nothing.
            case "type" when target?.GetComponent<Slider>() != null && float.TryParse(words.Length > 2 ? words[2] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
                target.GetComponent<Slider>().value = value;
                break;
            case "click" when target?.GetComponent<Button>() != null:
                target.GetComponent<Button>().onClick.Invoke();
                break;
            case "click" when target?.GetComponent<IPointerClickHandler>() != null:
                target.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData(null));
                break;
            case "host":
                StandInServer.OpenRoom(arg);
                break;
            // Keys joined by + are held together for the given number of frames, or 1 if none is
            // given; "key W+LeftShift 10" holds both for ten frames. One unknown key name rejects
            // the whole command before anything is pressed.
            case "key" when arg.Split('+').All(k => Enum.TryParse(k, true, out KeyCode _)) && int.TryParse(words.Length > 2 ? words[2] : "1", out int held):
                foreach (string key in arg.Split('+')) Input.held.Add(Enum.Parse<KeyCode>(key, true));
                Frames(held);
                // The keys are released before the closing frame Run adds below, so that frame
                // sees them let go.
                Input.held.Clear();
                break;
            case "look" when target != null && Player() != null:
                Look(target.transform.position);
                break;
            case "wait" when int.TryParse(arg, out int frames):
                // Runs one frame less because each accepted command ends with one more, so "wait
                // 50" runs 50 frames. "wait 0" or a negative count runs no loop here and still
                // gets the closing frame.
                Frames(frames - 1);
                break;
            default:
                // A rejected line runs no frame, so the status shown is unchanged.
                return "? " + line + " (no such command or object)\n" + Status();
        }
        Frames(1);
        return Status();
    }

    // Moves the mouse for one frame so that the camera faces the point.
    static void Look(Vector3 point)
    {
        PlayerMovement player = Player();
        Transform camera = player.fpsCam;
        Vector3 to = point - camera.position, body = player.transform.forward, view = camera.forward;
        // Yaw is the horizontal heading to the point minus the body's heading, in degrees. It is
        // then wrapped into -180..180 so the turn takes the short way: 350 becomes (350 + 540) %
        // 360 - 180 = -10. Adding 540 first keeps the left operand positive, since the raw
        // difference lies between -360 and 360.
        float yaw = (float)(Math.Atan2(to.x, to.z) - Math.Atan2(body.x, body.z)) * Mathf.Rad2Deg;
        yaw = (yaw + 540) % 360 - 180;
        // Pitch is the camera's current elevation minus the elevation of the line to the point,
        // each the arcsine of the y part of a unit direction; a positive value means the camera
        // aims above the point.
        float pitch = (float)(Math.Asin(view.y) - Math.Asin(to.y / to.magnitude)) * Mathf.Rad2Deg;
        // Each axis value is the angle divided by sensitivity times deltaTime. A look script that
        // scales the axis by that same product therefore turns by the whole angle in this one
        // frame.
        float step = player.mouseLook.mouseSensitivity * Time.deltaTime;
        Input.axes["Mouse X"] = yaw / step;
        Input.axes["Mouse Y"] = -pitch / step;
    }

    public static string Status()
    {
        string scene = SceneManager.GetActiveScene().name;
        PlayerMovement p = Player();
        GameObject[] shown = GameObject.FindGameObjectsWithTag("Untagged");
        // Without a local player the line lists the open menus by name and one entry per room
        // button in the room list.
        if (p == null)
            return scene + " | menu: " + string.Join(", ", shown.Select(o => o.GetComponent<Menu>()).Where(m => m != null && m.open).Select(m => m.menuName))
                + string.Concat(shown.Select(o => o.GetComponent<RoomListItem>()).Where(r => r != null).Select(r => " | room " + r.info.Name));
        // In the game the line joins the HUD texts with the player's own fields, so it shows what
        // is on screen as well as state such as immortality or carrying gold.
        _GameManager gameManager = GameObject.Find("GameManager").GetComponent<_GameManager>();
        return scene + " | " + (p.nametag.text.Length > 0 ? "name " + p.nametag.text + " " : "") + "pos " + p.transform.position + " HP " + p.HP + " coins " + p.coins + " weapon " + p.currentWeapon?.name
            + " ammo " + GameObject.Find("ammoCounter").GetComponent<TMP_Text>().text + " nades " + p.nadeCounter.text + " stims " + p.stimCountTxt.text
            + " kills " + p.kills + (p.dead ? " dead" : " alive") + (p.pickedUp ? " carrying gold" : "") + (p.immortal ? " immortal" : "") + (p.flashEnabled ? " flashlight" : "")
            + (p.inShop ? " | shop " + GameObject.Find("codeDisplay").GetComponent<TMP_Text>().text : "") + (gameManager.lightOff ? " | lights out" : "") + " | " + gameManager.matchTimertxt.text + (gameManager.endScreen.activeSelf ? " | match over" : "");
    }
}
