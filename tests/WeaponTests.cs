/*
 * Tests cover weapon selection, the weapon button and its sprite, firing and reloading, and
 * rocket, grenade and knife hits. They also cover weapon, ammo and item pickups, all driven
 * through Game.Start, key presses, input axes and Game.Run. Gangsters are sorted by x so an index
 * names the same enemy within a test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// Sorting by x position makes index 0 the gangster with the smallest x, so repeated calls line
    /// up.
    /// </summary>
    static EnemyScript[] Gangsters() =>
        ((EnemyScript[])Object.FindObjectsOfType(typeof(EnemyScript))).OrderBy(g => g.transform.position.x).ToArray();

    [Fact]
    public void NextWeaponSkipsUnownedOnesAndWrapsToTheFirstOwned()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var weapons = Game.Weapons;
        // The open world starts on the knife. Alpha2 steps to the next owned weapon and shows only
        // its model: Knife, Pistol, Grenade, two more, then wrapping back to Knife.
        Assert.Equal("Knife", weapons.CurrentSelectedWeapon.Name);

        Game.Press(KeyCode.Alpha2);
        Assert.Equal("Pistol", weapons.CurrentSelectedWeapon.Name);
        Assert.True(weapons.Weapons[1].WeaponGM.activeSelf);
        Assert.False(weapons.Weapons[0].WeaponGM.activeSelf);

        Game.Press(KeyCode.Alpha2);
        Assert.Equal("Grenade", weapons.CurrentSelectedWeapon.Name);
        Assert.False(weapons.Weapons[2].WeaponGM.activeSelf);

        Game.Press(KeyCode.Alpha2);
        Game.Press(KeyCode.Alpha2);
        Game.Press(KeyCode.Alpha2);
        Assert.Equal("Knife", weapons.CurrentSelectedWeapon.Name);
        Assert.True(weapons.Weapons[0].WeaponGM.activeSelf);
        Assert.False(weapons.Weapons[5].WeaponGM.activeSelf);

        // Alpha1 on the knife keeps the knife selected.
        Game.Press(KeyCode.Alpha1);
        Assert.Equal("Knife", weapons.CurrentSelectedWeapon.Name);
    }

    [Fact]
    public void WeaponButtonCyclesAndShowsTheWeaponsSprite()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var ui = PlayerUIController.Instance;
        ui.ChangeWeapon();
        Assert.Equal("Pistol", Game.Weapons.CurrentSelectedWeapon.Name);
        // The button shows weaponsSprite at the selected weapon's index, here 1 for the pistol.
        Assert.Same(ui.weaponsSprite[1], ui.WeaponButton.sprite);

        Game.Weapons.unselectAllWeapons();
        Assert.False(Game.Weapons.Weapons[1].WeaponGM.activeSelf || Game.Weapons.Weapons[0].WeaponGM.activeSelf);
        Assert.Null(Game.Weapons.CurrentSelectedWeapon);
        // With nothing selected the button falls back to the last sprite.
        Assert.Same(ui.weaponsSprite[^1], ui.WeaponButton.sprite);

        // Owning only later slots, the button picks the first owned one.
        Game.Weapons.Weapons[0].HasWeapon = false;
        ui.ChangeWeapon();
        Assert.Equal("Pistol", Game.Weapons.CurrentSelectedWeapon.Name);

        // With no weapon owned, the button selects nothing and keeps the fallback sprite.
        foreach (var w in Game.Weapons.Weapons) w.HasWeapon = false;
        ui.ChangeWeapon();
        Assert.Null(Game.Weapons.CurrentSelectedWeapon);
        Assert.Same(ui.weaponsSprite[^1], ui.WeaponButton.sprite);
    }

    [Fact]
    public void InTheTutorialsWeaponStepTheButtonSelectsWeaponOneOnce()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 1);
        // In the tutorial's weapon step, a second press does not cycle away from the pistol.
        PlayerUIController.Instance.ChangeWeapon();
        Assert.Equal("Pistol", Game.Weapons.CurrentSelectedWeapon.Name);
        PlayerUIController.Instance.ChangeWeapon();
        Assert.Equal("Pistol", Game.Weapons.CurrentSelectedWeapon.Name);
    }

    [Fact]
    public void HoldingFireSpendsABulletPerTimeoutAndKillsTheGangster()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        Game.Press(KeyCode.Alpha2);
        var pistol = Game.Weapons.CurrentSelectedWeapon;
        var target = Gangsters()[0];
        float z = target.transform.position.z;

        // After 1 s of held fire the clip shows 3 bullets, and the target has lost 4 × Damage from
        // 100, so four shots landed. Each hit spawns a body particle and pushes the target along
        // +z.
        Input.SetAxis("Fire", 1);
        Game.Run(1);
        Assert.Equal(3, pistol.BulletsLeft);
        Assert.Equal(100 - 4 * pistol.Damage, target.health);
        Assert.NotNull(GameObject.Find("BodyParticle(Clone)"));
        Assert.True(target.transform.position.z > z);

        // Within 0.3 s more the target is destroyed, raising the kill count and mission 1's
        // PickedPoints to 1.
        Game.Run(0.3f);
        Assert.True(target == null);
        Assert.Equal(1, EnemyScript.gangsterKillCount);
        Assert.Equal(1, LevelsManager.instance.missioninfoList[1].PickedPoints);
    }

    [Fact]
    public void AnEmptyClipReloadsFromABoxOrClicks()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        Game.Press(KeyCode.Alpha2);
        var pistol = Game.Weapons.CurrentSelectedWeapon;
        // An empty clip with fire held refills to MaxBullets in one frame and leaves
        // BulletBoxCount at 1. With no boxes the clip stays empty and a "Sound Click" object
        // appears.
        pistol.BulletsLeft = 0;
        Input.SetAxis("Fire", 1);
        Game.Run(Scenes.Frame);
        Assert.Equal(pistol.MaxBullets, pistol.BulletsLeft);
        Assert.Equal(1, pistol.BulletBoxCount);

        pistol.BulletsLeft = 0;
        pistol.BulletBoxCount = 0;
        Game.Run(Scenes.Frame);
        Assert.Equal(0, pistol.BulletsLeft);
        Assert.NotNull(GameObject.Find("Sound Click"));
    }

    [Fact]
    public void ARocketExplodesOnTheGangsterAndSparesThePlayer()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        // From (0, 0, 7) one rocket hits both nearest gangsters for 60 each, leaving 40. It pushes
        // the second toward larger x and leaves the player at 100.
        Game.Player.transform.position = new Vector3(0, 0, 7);
        Game.Weapons.PickUpWeapon(3);
        var near = Gangsters();
        Vector3 side = near[1].transform.position;

        Input.SetAxis("Fire", 1);
        Game.Run(Scenes.Frame);
        Input.SetAxis("Fire", 0);
        Assert.NotNull(GameObject.Find("Rocket(Clone)"));
        Game.Run(1);
        Assert.Null(GameObject.Find("Rocket(Clone)"));
        Assert.NotNull(GameObject.Find("Impact(Clone)"));
        Assert.Equal(40, near[0].health);
        Assert.Equal(40, near[1].health);
        Assert.True(near[1].transform.position.x > side.x);
        Assert.Equal(100, Game.Player.Health);
    }

    [Fact]
    public void AGrenadeShowsItsPathWhileHeldThenFliesAndExplodes()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        Game.Weapons.SelectWeaponByIndex(3);
        // Holding Fire2 shows the prediction line. Holding then releasing Fire throws, and the
        // grenade covers more than 2 units along +z in 0.3 s. Within 100 frames it is destroyed
        // and leaves an Impact.
        Input.SetAxis("Fire2", 1);
        Game.Run(0.1f);
        Assert.True(Game.Player.PredictionLine.enabled);
        Input.SetAxis("Fire2", 0);

        Input.SetAxis("Fire", 1);
        Game.Run(0.2f);
        Input.SetAxis("Fire", 0);
        var grenade = GameObject.Find("Grenade(Clone)");
        Vector3 thrownFrom = grenade.transform.position;
        Game.Run(0.3f);
        Assert.True(grenade.transform.position.z > thrownFrom.z + 2);
        for (int i = 0; i < 100 && grenade != null; i++) Game.Run(Scenes.Frame);
        Assert.True(grenade == null);
        Assert.NotNull(GameObject.Find("Impact(Clone)"));
    }

    [Fact]
    public void TheKnifeHurtsAGangsterItsBladeCrossesButNotThePlayer()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        // At z 8.8 one knife swing takes 25 health. Waiting 1 s out of reach lets the swing end
        // unhit, and ShootDown/ShootUp then swings again for another 25, never touching the
        // player.
        Game.Player.transform.position = new Vector3(0, 0, 8.8f);
        Game.Run(0.1f);
        var target = Gangsters()[0];
        Input.SetAxis("Fire", 1);
        Game.Run(Scenes.Frame);
        Input.SetAxis("Fire", 0);
        Assert.Equal(75, target.health);

        // Away from the gangster the swing ends without a hit; back in reach the shoot button swings again.
        Game.Player.transform.position = new Vector3(0, 0, 5);
        Game.Run(1);
        Game.Player.transform.position = new Vector3(0, 0, 8.8f);
        PlayerUIController.Instance.ShootDown();
        Game.Run(Scenes.Frame);
        PlayerUIController.Instance.ShootUp();
        Assert.Equal(50, target.health);
        Assert.Equal(100, Game.Player.Health);
    }

    [Fact]
    public void PickingUpAWeaponAtTheRightMomentOwnsAndSelectsIt()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        var pickup = GameObject.Find("RocketPickup");
        // E starts the pickup without setting Roll. Ownership arrives between 0.3 and 0.6 s later,
        // selecting the launcher at index 2, hiding the knife and destroying the pickup.
        Game.Walk("RocketPickup");
        Game.Press(KeyCode.E);
        Assert.False(Game.Player.PAnimator.GetBool("Roll"));
        Game.Run(0.3f);
        Assert.False(Game.Weapons.Weapons[2].HasWeapon);
        Game.Run(0.3f);
        Assert.True(Game.Weapons.Weapons[2].HasWeapon);
        Assert.Equal("RocketLauncher", Game.Weapons.CurrentSelectedWeapon.Name);
        Assert.False(Game.Weapons.Weapons[0].WeaponGM.activeSelf);
        Assert.True(pickup == null);
    }

    [Fact]
    public void AnAmmoPickupAddsBoxesUpToTheMaximum()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        var pistol = Game.Weapons.Weapons[1];
        // Each ammo box disappears within 1.2 s of E. The two pistol boxes together end at
        // BulletBoxMax, and slot 5 ends with 2 boxes.
        foreach (var box in new[] { "PistolAmmo", "PistolAmmo2" })
        {
            Game.Walk(box);
            Game.Press(KeyCode.E);
            Game.Run(1.2f);
            Assert.Null(GameObject.Find(box));
        }
        Assert.Equal(pistol.BulletBoxMax, pistol.BulletBoxCount);
        Assert.Equal(2, Game.Weapons.Weapons[5].BulletBoxCount);
    }

    [Fact]
    public void AnItemVanishesOnTouch()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        var coin = GameObject.Find("Coin");
        // Walking into a coin is enough to deactivate it; no key press is needed.
        Game.Walk("Coin");
        Assert.False(coin.activeSelf);
    }
}
