/*
 * Player scenarios run in a live match and cover the match timer, walking, crouching, sliding,
 * looking, jumping, death and respawn, kill rewards, cash, carrying gold home and the door button.
 * GameManager finds the manager object again on every access. Some tests hold keys by adding them
 * to Input.held and stepping with Host.Frames. They clear the set afterwards so later steps see no
 * keys held.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static _GameManager GameManager => GameObject.Find("GameManager").GetComponent<_GameManager>();

    [Fact]
    public void TheMatchTimerCountsDownToTheEndScreenWhoseButtonReturnsToTheMenu()
    {
        MainMenuTests.InGame();
        GameManager.matchTimerMin = 2;
        GameManager.matchTimerSec = 10;
        // The status ends with minutes and zero-padded seconds, so 2 min 10 s shows 2:10 and the
        // 50-step wait brings it to 2:09.
        Assert.EndsWith("| 2:10", Host.Run("wait 1"));
        Assert.EndsWith("| 2:09", Host.Run("wait 50"));
        // Holding Mouse1 to aim hides the crosshair, and releasing it shows the crosshair again.
        Input.held.Add(KeyCode.Mouse1);
        Host.Frames(1);
        Assert.False(GameManager.crosshair.activeSelf);
        Input.held.Clear();
        Host.Frames(1);
        Assert.True(GameManager.crosshair.activeSelf);

        GameManager.matchTimerMin = 0;
        // With 0.03 s left, the match ends within two steps and unlocks the cursor. Returning to
        // the menu then leaves no rooms.
        GameManager.matchTimerSec = 0.03f;
        Assert.EndsWith("match over", Host.Run("wait 2"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Host.Run("click ReturnToMenuButton");
        Assert.Equal("MainMenu | menu: title", Host.Run("wait 3"));
        Assert.Empty(StandInServer.Rooms);
    }

    [Fact]
    public void ThePlayerWalksCrouchesSlidesAndLooksAroundWithTheWeaponSwaying()
    {
        PlayerMovement p = MainMenuTests.InGame();
        Host.Run("key W 10");
        // Ten steps of W move the player 2.4 along z. Crouching with D for ten steps covers only
        // 1.2, with the controller at height 1 instead of 2.
        Assert.Equal(2.4f, p.transform.position.z, 3);
        Input.held.UnionWith(new[] { KeyCode.D, KeyCode.LeftControl });
        Host.Frames(10);
        Assert.Equal(1.2f, p.transform.position.x, 3);
        Assert.Equal(1, p.controller.height);
        Input.held.Clear();
        Host.Frames(1);
        Assert.Equal(2, p.controller.height);
        Host.Run("wait 50");
        Input.held.UnionWith(new[] { KeyCode.S, KeyCode.C });
        Host.Frames(10);
        Assert.True(p.sliding);
        Assert.Equal(1, p.controller.height);
        // A slide started with S and C moves further back than 3 × 2.4 × 0.9 = 6.48 from z = 2.4,
        // so past −4.08, and the controller stays crouched.
        Assert.True(p.transform.position.z < 2.4f - 3 * 2.4f * 0.9f);
        Input.held.Clear();

        Host.Run("look BlueHome");
        Vector3 toHome = GameObject.Find("BlueHome").transform.position - p.fpsCam.position;
        // After looking at BlueHome, the camera points along the direction to it within 0.01.
        Assert.True(Vector3.Distance(toHome.normalized, p.fpsCam.forward) < 0.01f);
        Transform weapon = p.pistol.transform.parent;
        // Turning swayed the weapon, and within 100 steps the sway settles back to zero.
        Assert.NotEqual(0, weapon.localRotation.y, 3);
        Host.Run("wait 100");
        Assert.Equal(0, weapon.localRotation.y, 3);
        // A huge downward mouse move leaves the camera looking straight down, so the pitch stops
        // there.
        Input.axes["Mouse Y"] = -1e6f;
        Host.Frames(1);
        Assert.Equal(-1, p.fpsCam.forward.y, 3);
    }

    [Fact]
    public void JumpingWorksOnlyOnTheGroundAndGravityBringsThePlayerBack()
    {
        PlayerMovement p = MainMenuTests.InGame();
        Host.Run("key Space");
        Host.Run("wait 20");
        float y = p.transform.position.y;
        // The jump lifts the player above y = 3. A second Space in the air adds less than 0.2, and
        // gravity brings the player back to y = 1 on the ground.
        Assert.True(y > 3);
        Host.Run("key Space");
        Assert.True(p.transform.position.y < y + 0.2f);
        Host.Run("wait 60");
        Assert.Equal(1, p.transform.position.y, 3);
        Assert.True(p.isGrounded);
    }

    [Fact]
    public void ThePlayerDiesRespawnsAtTheSpawnAndIsProtectedForAWhile()
    {
        PlayerMovement p = MainMenuTests.InGame();
        Host.Run("key W 10");
        p.TakeDamage(30);
        Assert.Equal(70, p.HP);
        // Taking 30 and then 70 damage brings 100 HP to 0, which kills the player, hides the model
        // and lifts the camera above y = 3.
        p.TakeDamage(70);
        Assert.Contains(" dead ", Host.Run("wait 50"));
        Assert.False(p.playerModel.activeSelf);
        Assert.True(p.cam.transform.position.y > 3);
        // After the respawn delay, the player is back at the origin with full HP, a full pistol
        // and no kills. Spawn protection is on and ends within another 150 steps.
        Assert.Contains("pos (0.0, 1.0, 0.0) HP 100 coins 0 weapon pistol ammo 12/12 nades 0/3 stims 0/3 kills 0 alive", Host.Run("wait 210"));
        Assert.True(p.spawnProtActive);
        Host.Run("wait 150");
        Assert.False(p.spawnProtActive);
    }

    [Fact]
    public void AKillByAPlayerGivesItAKillAndCoins()
    {
        Host.Start();
        Host.Run("wait 3");
        // Because this client joined another's room, a player instantiated here is not its own,
        // just like a remote player.
        Host.Run("host theirs");
        Host.Run("click theirs");
        Host.Run("wait 3");
        PlayerMovement p = Host.Player();
        PlayerMovement other = Object.Instantiate(Resources.Load<GameObject>("Player"), new Vector3(5, 1, 5), Quaternion.identity).GetComponent<PlayerMovement>();
        Assert.False(other.photonView.IsMine);
        other.setAttacker(p.gameObject);
        // Killing that player with this one set as attacker gives one kill and 10 coins and
        // updates the kill counter.
        other.TakeDamage(100);
        Host.Run("wait 1");
        Assert.Equal(1, p.kills);
        Assert.Equal(10, p.coins);
        Assert.Equal("1", GameObject.Find("killCount").GetComponent<TMPro.TMP_Text>().text);
    }

    [Fact]
    public void CashIsDroppedAndPickedUpAndTheTeamScorePaysIncome()
    {
        PlayerMovement p = MainMenuTests.InGame();
        // H drops half of 40, leaving 20 coins and one cash object, and walking over it takes the
        // 20 back. With 10 coins, H drops nothing.
        p.coins = 40;
        Host.Run("key H 5");
        Assert.Equal(20, p.coins);
        Assert.Single(GameObject.FindGameObjectsWithTag("cash"));
        Host.Run("key W 40");
        Assert.Equal(40, p.coins);
        Assert.Null(GameObject.Find("cash(Clone)"));
        p.coins = 10;
        Host.Run("key H");
        Assert.Equal(10, p.coins);
        Assert.Null(GameObject.Find("cash(Clone)"));

        // With the blue score at 2, the 500-step wait pays 20 coins, taking the player from 10 to
        // 30.
        GameManager.blueScore = 2;
        Host.Run("wait 500");
        Assert.Equal(30, p.coins);
    }

    [Fact]
    public void GoldIsCarriedToTheBlueHomeScoringOnceAndDroppedOnDeath()
    {
        PlayerMovement p = MainMenuTests.InGame();
        GameObject gold = GameObject.Find("gold");
        Host.Run("look gold");
        // Picking up the gold hides it and gives the player the gold material. Carrying it to
        // BlueHome scores one point and restores the blue material.
        Host.Run("key E");
        Assert.True(p.pickedUp);
        Assert.False(gold.activeSelf);
        Assert.Same(p.goldMat, p.renderer.material);
        Host.Run("look BlueHome");
        Host.Run("key W 25");
        Host.Run("look BlueHome");
        Host.Run("key G");
        Host.Run("wait 50");
        Assert.False(p.pickedUp);
        Assert.Equal(1, GameManager.blueScore);
        Assert.Same(p.blueMat, p.renderer.material);

        // Gold set down at RedHome scores for red, but at BlueHome again blue stays at 1.
        gold.transform.position = GameObject.Find("RedHome").transform.position;
        Host.Run("wait 1");
        gold.transform.position = GameObject.Find("BlueHome").transform.position;
        Host.Run("wait 1");
        Assert.Equal(1, GameManager.blueScore);
        Assert.Equal(1, GameManager.redScore);

        // Gold right in front of the camera can be picked up with E, and dying drops it and shows
        // it again.
        gold.transform.position = p.fpsCam.position + p.fpsCam.forward;
        Host.Run("key E");
        Assert.True(p.pickedUp);
        p.TakeDamage(100);
        Host.Run("wait 1");
        Assert.False(p.pickedUp);
        Assert.True(gold.activeSelf);
    }

    [Fact]
    public void TheDoorButtonLowersTheDoors()
    {
        MainMenuTests.InGame();
        doorButtonScript button = GameObject.Find("DoorButton").GetComponent<doorButtonScript>();
        Host.Run("look DoorButton");
        Host.Run("key E");
        // Pressing the button sets its state and its enabled material, and over 50 steps the first
        // door sinks by 2.
        Assert.True(button.buttonState);
        Assert.Same(button.enabledMat, button.mr.material);
        float y = button.door[0].transform.position.y;
        Host.Run("wait 50");
        Assert.Equal(y - 2, button.door[0].transform.position.y, 3);
    }
}
