/*
 * Each combat scenario starts a fresh game through MainMenuTests.InGame and drives it with
 * Host.Run scripts. It then reads state straight off the scene's objects. Guard and Ammo look
 * their objects up again on every use, so they always see the current guard and counter. Guard
 * would throw once the guard object is gone, so the death checks call GameObject.Find directly.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    static GuardScript Guard => GameObject.Find("Guard").GetComponent<GuardScript>();

    static string Ammo => GameObject.Find("ammoCounter").GetComponent<TMP_Text>().text;

    [Fact]
    public void AnAimedShotDamagesTheGuardShowsAHitMarkerAndMakesItChase()
    {
        PlayerMovement p = MainMenuTests.InGame();
        Host.Run("wait 20");
        Host.Run("look Guard");
        Host.Run("key Mouse1+Mouse0");
        // One aimed hit takes 20 off a guard at 100, leaving 80, and the spawned damage marker
        // shows the same 20.
        Assert.Equal(80, Guard.HP);
        Assert.Equal("20", GameObject.Find("damageMarker(Clone)").transform.Find("dmg").GetComponent<TMP_Text>().text);
        // The single shot spends one of the 12 rounds.
        Assert.Equal("11/12", Ammo);
        Assert.Same(p.gameObject, Guard.Targ);
        Assert.False(Guard.patrolling);
        // Holding Mouse1 aims, which narrows the camera's field of view below 60.
        Assert.True(p.cam.GetComponent<Camera>().fieldOfView < 60);
    }

    [Fact]
    public void TheGunKeepsToFireRateAmmoAndReloads()
    {
        PlayerMovement p = MainMenuTests.InGame();
        gunScript gun = p.pistol.GetComponent<gunScript>();
        Host.Run("wait 20");
        // Holding fire for 30 steps without full auto still fires only once, taking the magazine
        // from 12 to 11.
        Host.Run("key Mouse0 30");
        Assert.Equal("11/12", Ammo);
        gun.fullAuto = true;
        Host.Run("key Mouse0 50");
        // With full auto, the 50-step hold fires four times, 11 to 7, so the fire rate spaces the
        // shots apart. The 200-step hold then empties the magazine.
        Assert.Equal("7/12", Ammo);
        Host.Run("key Mouse0 200");
        Assert.Equal("0/12", Ammo);

        Host.Run("key R 30");
        Assert.True(gun.reloading);
        // Part way through the reload, the slider stands near 0.6 of its 1.5 maximum, and firing
        // during the reload spends nothing.
        Assert.Equal(0.6f, gun.reloadIndicator.GetComponent<Slider>().value, 2);
        Assert.Equal(1.5f, gun.reloadIndicator.GetComponent<Slider>().maxValue);
        Host.Run("key Mouse0 20");
        Assert.Equal("0/12", Ammo);
        Host.Run("wait 30");
        // When the reload ends, the indicator hides and the magazine is full again.
        Assert.False(gun.reloadIndicator.activeSelf);
        Assert.Equal("12/12", Ammo);
    }

    [Fact]
    public void TheGuardPatrolsChasesAPlayerInSightGivesUpFarAwayAndDiesDroppingLoot()
    {
        PlayerMovement p = MainMenuTests.InGame();
        Vector3 start = Guard.transform.position;
        Host.Run("wait 20");
        Assert.True(Guard.patrolling);
        Assert.Null(Guard.Targ);
        // A patrolling guard heads for one of two points whose x is -10 or 10.
        Assert.Contains(Guard.agent.destination.x, new[] { -10f, 10f });
        Assert.NotEqual(start, Guard.transform.position);

        // Placing the guard 20 units ahead brings the player into sight within one step.
        Guard.transform.position = new Vector3(0, 1, 20);
        Host.Run("wait 1");
        Assert.Same(p.gameObject, Guard.Targ);
        Assert.False(Guard.patrolling);
        Host.Run("wait 50");
        // Chasing brings the guard closer than 17 units. Moved 60 units away, it gives up and
        // patrols again.
        Assert.True(Vector3.Distance(Guard.transform.position, p.transform.position) < 17);
        Guard.transform.position = new Vector3(0, 1, 60);
        Host.Run("wait 1");
        Assert.True(Guard.patrolling);

        // Zero HP removes the guard on the next step. It drops 3 to 9 cash objects and exactly one
        // grenade or stim.
        Guard.HP = 0;
        Host.Run("wait 1");
        Assert.Null(GameObject.Find("Guard"));
        int cash = GameObject.FindGameObjectsWithTag("cash").Length;
        Assert.InRange(cash, 3, 9);
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "nade(Clone)" || o.name == "stim(Clone)");
    }

    [Fact]
    public void TheGuardShootsThePlayerInSightUnlessSpawnProtectedOrImmortal()
    {
        PlayerMovement p = MainMenuTests.InGame();
        GuardWeaponScript weapon = GameObject.Find("GuardGun").GetComponent<GuardWeaponScript>();
        Guard.transform.position = new Vector3(0, 1, 10);
        Host.Run("wait 20");
        Host.Run("look Guard");
        Host.Run("key Mouse1+Mouse0");
        // The guard's gun is parented to its eye, so its aim follows the guard's gaze.
        Assert.Same(Guard.eye, weapon.transform.parent);
        Host.Run("wait 76");
        Assert.True(Guard.TargInSight);
        // The guard sees the player, but the fresh spawn's protection keeps HP at 100. A later hit
        // takes HP to 80 and records the guard as the attacker.
        Assert.Equal(100, p.HP);
        Host.Run("wait 100");
        Assert.Equal(80, p.HP);
        Assert.Same(Guard.gameObject, p.attacker);
        // Once the player is immortal, HP stays at 80 while the guard keeps firing until its
        // weapon reloads.
        p.immortal = true;
        Host.Run("wait 100");
        Assert.Equal(80, p.HP);
        Assert.True(weapon.reloading);
    }

    [Fact]
    public void AThrownGrenadeExplodesHurtingPlayersAndKillingGuardsWithinItsRadiusOnly()
    {
        PlayerMovement p = MainMenuTests.InGame();
        p.amountOfNadesOwned = 1;
        // A copy of the guard 30 units away shows that the blast stays within its radius.
        GameObject far = Object.Instantiate(Guard.gameObject, new Vector3(0, 1, 30), Quaternion.identity);
        Guard.transform.position = new Vector3(0, 1, 6);
        Input.held.Add(KeyCode.G);
        // Holding G readies a grenade at nadePos and hides the pistol. Releasing G throws it,
        // brings the pistol back and spends the only grenade.
        Host.Frames(10);
        Assert.NotNull(p.nadePos.Find("grenade(Clone)"));
        Assert.False(p.pistol.activeSelf);
        Input.held.Clear();
        Host.Frames(1);
        Assert.True(p.pistol.activeSelf);
        Assert.Equal(0, p.amountOfNadesOwned);
        Host.Run("wait 50");
        // The player walks toward the blast, which kills both the guard at 6 units and the player,
        // while the far copy keeps full HP.
        Host.Run("key W 20");
        Host.Run("wait 80");
        Assert.NotNull(GameObject.Find("explosion(Clone)"));
        Assert.Null(GameObject.Find("Guard"));
        Assert.Equal(100, far.GetComponent<GuardScript>().HP);
        Assert.True(p.dead);
    }
}
