/// <summary>
/// Enumerates weapon bullet kinds; None is the value the ammo display and melee checks test for.
/// </summary>
[System.Serializable]
public class TPSA_BulletType
{
	public enum Type
	{
		None = 0,
		Pistol = 1,
		AK47 = 2,
		UMP45 = 3,
		M4A1 = 4,
		Sniper = 5,
		Shotgun = 6,
		RocketLauncher = 7,
		Grenade = 8
	}
}
