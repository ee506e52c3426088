[System.Serializable]
public class TPSA_Object
{
	/// <summary>
	/// What a pickup gives: a weapon, or boxes of bullets.
	/// </summary>
	public enum Type
	{
		Weapon = 0,
		BulletBox = 1
	}
}
