/*
 * Checks that shot effects are cleaned up, that helper objects stay on their targets, and that the
 * chat panel's pieces behave. It also checks how Photon AppSettings convert to ChatAppSettings.
 * Same treats two transforms as coinciding when their positions are less than 0.001 apart.
 */
using System.Linq;
using Photon.Chat;
using Photon.Chat.UtilityScripts;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HelperAndChatTests
{
    static bool Same(Transform a, Transform b) => Vector3.Distance(a.position, b.position) < 0.001f;

    [Fact]
    public void ShotEffectsGoAwayAndHelpersKeepTheirObjectsOnTheirTargets()
    {
        PlayerMovement p = MainMenuTests.InGame();
        Host.Run("wait 20");
        Host.Run("look gold");
        Host.Run("key Mouse1+Mouse0");
        // Both effects exist right after the shot and are gone within 10 steps.
        Assert.NotNull(GameObject.Find("muzzleFlash(Clone)"));
        Assert.NotNull(GameObject.Find("bulletTrail(Clone)"));
        Host.Run("wait 10");
        Assert.Null(GameObject.Find("muzzleFlash(Clone)"));
        Assert.Null(GameObject.Find("bulletTrail(Clone)"));

        // The aim target sits on the camera's aim point and the right arm on the pistol grip.
        // After the smg is bought over RPC, the left arm sits on its grip.
        Assert.True(Same(p.transform.Find("AimTarget"), p.fpsCam.Find("AimPoint")));
        Assert.True(Same(p.transform.Find("rArm"), p.pistol.transform.Find("RightGrip")));
        p.photonView.RPC("RPC_buySmg", RpcTarget.All, 0);
        Host.Run("wait 1");
        Assert.True(Same(p.transform.Find("lArm"), p.smg.transform.Find("LeftGrip")));
    }

    [Fact]
    public void TheChatPanelShowsChannelsTheAppIdWarningHoverColoursAndOneEventSystem()
    {
        Host.Start();
        // Counts objects carrying both an EventSystem and a StandaloneInputModule, and adding an
        // EventSystemSpawner must not raise the count to two.
        int EventSystems() => GameObject.FindGameObjectsWithTag("Untagged").Count(o => o.GetComponent<EventSystem>() != null && o.GetComponent<StandaloneInputModule>() != null);
        Assert.Equal(1, EventSystems());
        new GameObject("Spawner").AddComponent<EventSystemSpawner>();
        Assert.Equal(1, EventSystems());
        Assert.Null(GameObject.Find("DeleteOnStart"));

        ChannelSelector help = GameObject.Find("help").GetComponent<ChannelSelector>();
        Text label = help.GetComponentInChildren<Text>();
        // SetChannel renames the button's label, and clicking the button makes that name the
        // current channel.
        help.SetChannel("support");
        Assert.Equal("support", label.text);
        Host.Run("click help");
        Assert.Equal("support", GameObject.Find("CurrentChannel").GetComponent<Text>().text);

        Text warning = GameObject.Find("AppIdWarning").GetComponent<Text>();
        Assert.StartsWith("<Color=Red>WARNING:</Color>", warning.text);
        // Any chat app id clears the warning after one step. The id goes back to null straight
        // away, and the text checked is the one that step produced.
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "a test's id";
        Host.Run("wait 1");
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = null;
        Assert.Equal("", warning.text);

        TextButtonTransition transition = label.GetComponent<TextButtonTransition>();
        // Hovering turns the label black and leaving turns it white, but a selectable that isn't
        // interactable ignores hovering.
        transition.OnPointerEnter(null);
        Assert.Equal(Color.black, label.color);
        transition.OnPointerExit(null);
        Assert.Equal(Color.white, label.color);
        transition.Selectable.interactable = false;
        transition.OnPointerEnter(null);
        Assert.Equal(Color.white, label.color);
    }

    [Fact]
    public void ChatSettingsCopyTheAppSettings()
    {
        AppSettings app = new AppSettings { AppIdChat = "chat", AppVersion = "1.0", FixedRegion = "eu", Server = "names.example", Port = 5058 };
        ChatAppSettings chat = app.GetChatSettings();
        // The cast gives the expected tuple a ushort port to match ChatAppSettings.Port, since a
        // tuple holding an int never equals one holding a ushort.
        Assert.Equal(("chat", "1.0", "eu", "names.example", (ushort)5058), (chat.AppIdChat, chat.AppVersion, chat.FixedRegion, chat.Server, chat.Port));
        // Default AppSettings leave region and server unset, and both stay null in the copy.
        chat = new AppSettings().GetChatSettings();
        Assert.Null(chat.FixedRegion);
        Assert.Null(chat.Server);
    }
}
