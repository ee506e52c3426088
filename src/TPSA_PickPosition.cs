[System.Serializable]
public class TPSA_PickPosition
{
	/// <summary>
	/// The height the player reaches to; the name makes the "Pick" animator parameter.
	/// </summary>
	public enum Position
	{
		Down = 0,
		Middle = 1,
		Up = 2
	}
}
