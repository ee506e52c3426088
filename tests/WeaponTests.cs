using UnityEngine;
using Xunit;

public class WeaponTests
{
    [Fact]
    public void NextWeaponSkipsUnownedOnesAndWrapsToTheFirstOwned()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var weapons = Game.Weapons;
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
        Assert.Equal("Knife", weapons.CurrentSelectedWeapon.Name);
        Assert.True(weapons.Weapons[0].WeaponGM.activeSelf);
        Assert.False(weapons.Weapons[4].WeaponGM.activeSelf);
    }
}
