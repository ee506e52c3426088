/*
 * Maps a hit surface's tag to one of the assigned impact effect prefabs, and several tags share
 * one prefab. A static Instance is set in Awake, so callers can reach it only after this component
 * has awakened in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class TPSA_HitParticle : MonoBehaviour
{
	public static TPSA_HitParticle Instance;
	public GameObject MetalParticle;
	public GameObject BodyParticle;
	public GameObject WaterParticle;
	public GameObject ConcreteParticle;
	public GameObject BoxParticle;
	public GameObject WoodParticle;
	static Dictionary<string, int> ht;

	private void Awake()
	{
		// Each Awake overwrites Instance, so if several of these exist the last one awakened is
		// used.
		Instance = this;
	}
	public GameObject SelectHitParticle(string HitTag)
	{
		// Tags not listed leave this null, so callers get null back for unknown surfaces.
		GameObject GO = null;
		switch(HitTag)
		{
			case "Concrete": 			GO = ConcreteParticle;
				break;
			case "Body": 				GO = BodyParticle;
				break;
			case "Enemy": 				GO = BodyParticle;
				break;
			case "Water": 				GO = WaterParticle;
				break;
			case "Box": 				GO = BoxParticle;
				break;
			case "Carpet": 				GO = BoxParticle;
				break;
			case "Metal": 				GO = MetalParticle;
				break;
			case "Vehicle": 			GO = MetalParticle;
				break;
			case "Wet": 				GO = WaterParticle;
				break;
			case "Wood": 				GO = WoodParticle;
				break;
		}

		return GO;
	}
}
