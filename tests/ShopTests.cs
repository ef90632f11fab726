/*
 * Shop scenarios walk the player into the shop, type codes on the keypad objects, buy items and
 * use them. Display reads the keypad's code display. Press aims at each named object in turn and
 * presses E on it.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static string Display => GameObject.Find("codeDisplay").GetComponent<TMP_Text>().text;

    static void Press(params string[] objects)
    {
        foreach (string o in objects)
        {
            Host.Run("look " + o);
            Host.Run("key E");
        }
    }

    [Fact]
    public void CodesTypedOnThePadsBuyTheItemThatDropsAndIsTakenWithF()
    {
        PlayerMovement p = MainMenuTests.InGame();
        p.coins = 300;
        // Forty steps of S reach the shop, which the status shows as shop READY.
        Assert.Contains("| shop READY |", Host.Run("key S 40"));
        Press("1", "8", "7", "9");
        Assert.Equal("187", Display);
        // Code 187 is not accepted, so no coins are spent and the AR's collider stays disabled.
        // Pressing del clears the display.
        Press("buy");
        Assert.Equal(300, p.coins);
        Assert.False(GameObject.Find("AR").GetComponent<Collider>().enabled);
        Press("del");
        Assert.Equal("", Display);

        // Code 115 costs 200 of the 300 coins and enables the dropped smg's collider, but not the
        // ak's.
        Press("1", "1", "5", "buy");
        Assert.Equal(100, p.coins);
        GameObject item = GameObject.Find("smg");
        Assert.True(item.GetComponent<Collider>().enabled);
        Assert.False(GameObject.Find("ak").GetComponent<Collider>().enabled);
        Host.Run("wait 50");
        Host.Run("look smg");
        // Pressing F while walking onto the smg takes it, and it replaces the pistol as the
        // current weapon. The dropped object is destroyed, which Unity's == null comparison
        // detects.
        Host.Run("key W+F 20");
        Assert.Same(p.smg, p.currentWeapon);
        Assert.True(p.smg.activeSelf);
        Assert.False(p.pistol.activeSelf);
        Assert.True(item == null);

        Host.Run("look nade");
        Host.Run("key B+Mouse0");
        // The counter then shows the smg's full 30-round magazine.
        Assert.Equal("30/30", GameObject.Find("ammoCounter").GetComponent<TMP_Text>().text);
        // Walking back out leaves the shop and resets the display to READY.
        Host.Run("key S 40");
        Assert.False(p.inShop);
        Assert.Equal("READY", Display);
    }

    [Fact]
    public void ImmortalityStimsFlashlightAndLightsOut()
    {
        PlayerMovement p = MainMenuTests.InGame();
        _GameManager gameManager = GameObject.Find("GameManager").GetComponent<_GameManager>();
        p.coins = 600;
        Host.Run("key S 40");
        // Code 875 costs 500 of 600 and shows the immortality bar. X uses it, and within 500 steps
        // it wears off and the bar hides.
        Press("8", "7", "5", "buy");
        Assert.Equal(100, p.coins);
        Assert.True(p.immoBar.gameObject.activeSelf);
        Host.Run("key X");
        Assert.True(p.immortal);
        Assert.Same(p.immoMatB, p.renderer.material);
        Host.Run("wait 500");
        Assert.False(p.immortal);
        Assert.False(p.immoBar.gameObject.activeSelf);

        p.stimCount = 1;
        p.HP = 60;
        // One stim brings 60 HP back to 100 within 60 steps.
        Host.Run("key Q");
        Host.Run("wait 60");
        Assert.Equal(100, p.HP);
        Assert.Equal(0, p.stimCount);

        Host.Run("key T");
        Assert.True(p.flashLight.activeSelf && p.lightNoVol.activeSelf);
        // A second T straight away leaves the flashlight on, and only after a short wait does T
        // turn it off.
        Host.Run("key T");
        Assert.True(p.flashLight.activeSelf);
        Host.Run("wait 5");
        Host.Run("key T");
        Assert.False(p.flashLight.activeSelf);

        p.buyLights(0);
        // After buyLights, Alpha1 turns off every light, blackens the light material and hides the
        // player's nametag. The 500-step wait restores all three, and lightOff is clear after
        // another 500.
        Host.Run("key Alpha1");
        Assert.DoesNotContain(gameManager.lightSources, l => l.activeSelf);
        Assert.Equal(Color.black, gameManager.lightMat.color);
        Assert.False(p.nametagObject.activeSelf);
        Host.Run("wait 500");
        Assert.All(gameManager.lightSources, l => Assert.True(l.activeSelf));
        Assert.Equal(Color.white, gameManager.lightMat.color);
        Assert.True(p.nametagObject.activeSelf);
        Host.Run("wait 500");
        Assert.False(gameManager.lightOff);
    }
}
