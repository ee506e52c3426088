[System.Serializable]
public class TPSA_Jump
{
	/// <summary>
	/// How an obstacle is passed; the name is the animator parameter.
	/// </summary>
	public enum Type
	{
		JumpOver = 0,
		StepUp = 1,
		JumpWall = 2
	}
}
