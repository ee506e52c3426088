/// <summary>
/// Enumerates the fire modes a weapon config can select, with None as zero.
/// </summary>
[System.Serializable]
public class TPSA_FireType
{
	public enum Type
	{
		None = 0,
		Raycast = 1,
		Physics = 2,
		Trajectory = 3
	}
}
