using UnityEngine;

/// <summary>
/// Sound tables: random effect sounds, and hit sounds chosen by surface tag as TPSA_HitParticle
/// chooses particles.
/// </summary>
public class TPSA_Sounds : MonoBehaviour {
	public static TPSA_Sounds Instance;
	public AudioClip[] FxAudios;
	public AudioClip MetalHit;
	public AudioClip BodyHit;
	public AudioClip WaterHit;
	public AudioClip ConcreteHit;
	public AudioClip BoxHit;
	public AudioClip WoodHit;

	void Awake () {
		Instance = this;
	}

	public AudioClip SelectRandomFxAudio () {
		if (FxAudios.Length == 0) {
			return null;
		}
		return FxAudios[Random.Range (0, FxAudios.Length)];
	}

	/// <summary>
	/// Returns null for any tag not listed.
	/// </summary>
	public AudioClip SelectHitAudio (string HitTag) {
		switch (HitTag) {
			case "Concrete": return ConcreteHit;
			case "Body": return BodyHit;
			case "Enemy": return BodyHit;
			case "Water": return WaterHit;
			case "Box": return BoxHit;
			case "Carpet": return BoxHit;
			case "Metal": return MetalHit;
			case "Vehicle": return MetalHit;
			case "Wet": return WaterHit;
			case "Wood": return WoodHit;
		}
		return null;
	}
}
