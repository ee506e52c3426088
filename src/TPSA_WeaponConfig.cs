using UnityEngine;

[System.Serializable]
public class TPSA_WeaponConfig {

	 // This section sets the Weapon ID. It must be set a different id for each weapon. 
	public int WeaponId;
	
	// This section sets the Weapon name. It's just for descriptive porpouses.
	public string Name = "9mm";
	
	// This section the weapon fire type and the weapon bullet type.
	public TPSA_BulletType.Type BulletType;
    /// <summary>
    /// Pick Physics to fire PhysicsFireObject from PhysicsFireObjectPosition.
    /// </summary>
    public TPSA_FireType.Type FireType;
	
	// This section sets the place that weapon will stay in our character.
	public Transform Weapon;
	
	// This section sets the weapon game object on the Prefab
	public GameObject WeaponGM;
	
	// This section sets whether the character has this gun or not. True means the character has the weapon, false otherwise.
	public bool HasWeapon;
	
	// This section sets whether this gun is the current weapon or not.
	public bool IsSelected;
	
	// This section sets wether the weapon uses scope or not.
	public bool UseScope;
	
	// This section sets the bullets amount the gun has to fire.
	public int MaxBullets = 7;
	public int BulletsLeft;
	public int BulletPerShot = 1;
	public int BulletBoxCount = 1;
	public int BulletBoxMax = 5;
	
	// This section sets the fire rate of the application. The less this value is the more firerate the weapon will be.
	public float ShootTimeout = 0.25f;
	
	// This section sets the power of the weapon, ie how faster the bullet will hit the enemy. 
	public float Power;
	
	// This section sets the amount of damage the enemy will receive from this weapon.
	public float Damage;
	
	// This section sets the weapon accuracy.
	public float Accuracy;
	
	// This section sets the distance that bullets from this weapon will travel before it falls.
	public float ShootRange;
	
	// This section holds the distance that the weapon will apply force and you can adjust to just push.
	public float CapsuleForce;
	
	public Transform LeftHandIK;
    public Quaternion RightHandRotationAdjust; 
	
	// This sections sets the sounds for the weapon. Shoot sound, reload sound and no bullets sound.
	public AudioClip ShootSound;
	public AudioClip ReloadSound;
	public AudioClip NoBulletsSound;
	
	// This section sets the gameobject that holds the bullets.
	public GameObject Capsule;
	
	// This section sets the object position to appears and holds the bullets in scene.
	public Transform CapsulePosition;
	
	public GameObject MuzzleFlash;
	public Transform MuzzleFlashPosition;
	
	public GameObject PhysicsFireObject;
	public Transform PhysicsFireObjectPosition;
	
	/// <summary>
	/// The melee linecast runs between these two points, so a melee weapon needs both.
	/// </summary>
	public Transform MeleeRayStartPoint;
	public Transform MeleeRayEndPoint;
	
	// This Crosshair to appears when using the weapon
	public Texture Crosshair;
	
	// This is the fov weapon scope in and out
	public float FovWhileInScope = 10.0f;
	/// <summary>
	/// Scope texture shown while the weapon is scoped in.
	/// </summary>
	public Texture Scope;
	
	// This is the texture displayed in GUI to know wich weapon player is using
	public Texture WeaponGUI;

	// This is the texture displayed in GUI to know the current weapon bullet type
	public Texture BulletGUI;
}
