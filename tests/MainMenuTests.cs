/*
 * Main menu scenarios cover switching menus, creating and joining rooms, and settings that carry
 * into the game. InGame is the shared way other test classes reach a running match. Host.Status
 * reports the scene and the open menu, or the player's state once in game.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

// Engine state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainMenuTests
{
    // Through the main menu into a new room's Game scene, as a player gets there.
    public static PlayerMovement InGame()
    {
        // The first wait lets the loading menu give way to the title, and the second lets the Game
        // scene load after the room is created.
        Host.Start();
        Host.Run("wait 3");
        Host.Run("type RoomNameInput r");
        Host.Run("click CreateRoomButton");
        Host.Run("wait 3");
        return Host.Player();
    }

    [Fact]
    public void MenusOpenByNameOrByMenuAndCloseTheOthers()
    {
        Host.Start();
        Assert.Equal("MainMenu | menu: loading", Host.Status());
        Assert.Equal("MainMenu | menu: title", Host.Run("wait 3"));
        Assert.Equal("MainMenu | menu: settings", Host.Run("click SettingsButton"));
        // An unknown name closes every menu and opens none, which leaves the menu name empty.
        MenuManager.Instance.OpenMenu("nothing");
        Assert.Equal("MainMenu | menu: ", Host.Status());
    }

    [Fact]
    public void ANamedRoomIsCreatedAndTheGameLoadsWithThePlayer()
    {
        Host.Start();
        Host.Run("wait 3");
        // Without a room name, no room is made and the menu stays on the title.
        Host.Run("click CreateRoomButton");
        Assert.Equal("MainMenu | menu: title", Host.Run("wait 3"));
        Assert.Empty(StandInServer.Rooms);

        PlayerMovement player = InGame();
        // The room's creator starts at the origin with 100 HP, is the master client, and has the
        // default sensitivity of 100.
        Assert.StartsWith("Game | pos (0.0, 1.0, 0.0) HP 100", Host.Status());
        Assert.Contains(StandInServer.Rooms, r => r.Name == "r");
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.Equal(100, player.mouseLook.mouseSensitivity);
    }

    [Fact]
    public void ARoomOpenedByAnotherPlayerIsListedAndClickingItJoinsIt()
    {
        Host.Start();
        Host.Run("wait 3");
        // Host adds a room as though another player had opened it, and joining that room leaves
        // this client as a non-master.
        Host.Run("host theirs");
        Assert.NotNull(Host.Find("theirs"));
        Host.Run("click theirs");
        Host.Run("wait 3");
        Assert.StartsWith("Game | pos (0.0, 1.0, 0.0)", Host.Status());
        Assert.False(PhotonNetwork.IsMasterClient);
    }

    [Fact]
    public void SensitivityIsShownRoundedSavedOnApplyAndUsedByMouseLook()
    {
        Host.Start();
        Host.Run("wait 3");
        Host.Run("click SettingsButton");
        Assert.Equal("100", Host.Find("SensText").GetComponent<TMPro.TMP_Text>().text);
        // The label rounds 42.6 to 43, but nothing is saved under sens until Apply, and the game
        // then uses the unrounded 42.6.
        Host.Run("type SensSlider 42.6");
        Assert.Equal("43", Host.Find("SensText").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(-1, PlayerPrefs.GetFloat("sens", -1));
        Host.Run("click ApplyButton");
        Host.Run("click BackButton");
        Host.Run("type RoomNameInput r");
        Host.Run("click CreateRoomButton");
        Host.Run("wait 3");
        Assert.Equal(42.6f, Host.Player().mouseLook.mouseSensitivity);
    }

    [Fact]
    public void TheAppliedNameIsShownOnTheNametag()
    {
        Host.Start();
        Host.Run("wait 3");
        Host.Run("click SettingsButton");
        // The name applied in settings reaches the player's nametag in game.
        Host.Run("type NameInput Ann");
        Host.Run("click ApplyButton");
        Host.Run("click BackButton");
        Host.Run("type RoomNameInput r");
        Host.Run("click CreateRoomButton");
        Host.Run("wait 3");
        Assert.Equal("Ann", Host.Player().nametag.text);
    }
}
