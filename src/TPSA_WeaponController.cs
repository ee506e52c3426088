using System;
using UnityEngine;

/// <summary>
/// TPSA_ Weapon controller.
/// </summary>
[Serializable]
public class TPSA_WeaponController : MonoBehaviour
{
    /*
     * This class is responsible for shoot weapons.
     **/
    public TPSA_PlayerController PController; // Reference for TPSA_PlayerController.
    public TPSA_WeaponConfig[] Weapons;       // Weapons available for player.
    public Transform WeaponRoot;              // After instantiate weapons, it will be placed here. 
    [HideInInspector]
    public TPSA_WeaponConfig CurrentSelectedWeapon; // TPSA_WeaponConfig that player is using at current moment.
    public bool ReachMinimumDistance; // This variable is used to check if player reached minimum distance to aim weapon.
    public bool ActivateScope;
    public Texture Crosshair;
    public Texture DetectedCrosshair;
    public Texture ScopeTexture;
    public float DistanceToTarget = 800f; // This float stores the distance between player and target.
    public float MinimumDistanceToAim = 4f; // Choose the minimum distance that player can reach to aim weapon.
    public bool DrawCrosshair = true; // Only draws crosshair if is true.
    public float CrosshairSmoothTime = 0.04f; // Smooth time for aim animation.
    [HideInInspector]
    public float crosshairAnimSpeed; // Aim animation smooth time reference.
    public float crosshairCurretSize; // Current crosshair size.
    public float crosshairMaxSize = 120f; // Max size of crosshair when player fires weapon.
    public float crosshairMinSize = 80f; // Normal size of crosshair.

    private GameObject go; // Temp gameobject reference.
    private float lastTimePlayedFX; // Used control delay to apply sound effect.
    private float lastTimePlayedHit; // Used control delay to apply sound effect.
    private RaycastHit currentRaycastHit; // To cache current raycast hit.
    private float fieldOfViewOriginal; // To cache camera field of view.

    public RuntimeAnimatorController bombPlantAnimator;
    public RuntimeAnimatorController locomotionAnimator;

    bool enemyDetected;

    private int index = 4;

    void Start()
    {
        DrawCrosshair = true;
        PController.IsAimed = true;
        if (PController.PCamera != null)
        {
            // Cached only when a camera exists. Update restores the view to this value.
            fieldOfViewOriginal = PController.PCamera.MCamera.GetComponent<Camera>().fieldOfView;
        }

        // When game starts, deactivate all weapons.
        DeactivateAllWeapons();        
    }

    void SetGunSprite()
    {
        if(AIContoller.manager.playerContoller.PWController.CurrentSelectedWeapon == null)
        {
            // The last sprite is the no-weapon icon. The other entries line up with the Weapons
            // indices.
            PlayerUIController.Instance.WeaponButton.sprite = PlayerUIController.Instance.weaponsSprite[PlayerUIController.Instance.weaponsSprite.Length - 1];
        }
        else
        {
            PlayerUIController.Instance.WeaponButton.sprite = PlayerUIController.Instance.weaponsSprite[AIContoller.manager.playerContoller.PWController.GetCurrentWeaponIndex()];
        }
    }

    void LateUpdate()
    {
        if (PController == null)
        {
            return;
        }
        // We do realtime raycast to check if distance between player and target is less than Minimun distance to reach and aim weapon.
        CalculateDistance(800);
    }

    void Update()
    {
        if(PController.IsAimed)
        {
            DrawCrosshair = true;
            // Crosshairs animate their size each frame.
            crosshairCurretSize = Mathf.SmoothDamp(crosshairCurretSize, crosshairMinSize, ref crosshairAnimSpeed, CrosshairSmoothTime);

            if(CurrentSelectedWeapon != null && CurrentSelectedWeapon.UseScope && ActivateScope)
            {
                // With the slider at 0 the field of view is 25; at 0.5 it is 15 (25 - 0.5 * 20).
                // The original view is restored only by the else branch below.
                PController.PCamera.CameraObject.fieldOfView = 25 - (PlayerUIController.Instance.mainSlider.value * 20);
                // The turn speed is clamped to 0.1..1 on the next lines, so it stays at 1 until
                // the slider passes about 0.67. For example, a slider of 0.8 gives 2 - 1.2 = 0.8.
                TPSA_PlayerCamera.hSpeedZoomValue = 2 - (PlayerUIController.Instance.mainSlider.value *1.5f);

                if (TPSA_PlayerCamera.hSpeedZoomValue < 0.1f)
                    TPSA_PlayerCamera.hSpeedZoomValue = 0.1f;
                if (TPSA_PlayerCamera.hSpeedZoomValue > 1)
                    TPSA_PlayerCamera.hSpeedZoomValue = 1;
            }
            else if (PController.PCamera.CameraObject.fieldOfView !=fieldOfViewOriginal)
            {
                PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;
                PlayerUIController.Instance.mainSlider.value = 0;
                TPSA_PlayerCamera.hSpeedZoomValue = 1;
            }
        }
        else
        {
            // Leaving the aim state always drops the scope and restores the view.
            ActivateScope = false;
            if (PController.PCamera != null && PController.PCamera.CameraObject.fieldOfView != fieldOfViewOriginal)
            {
                PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;
            }
        }
    }

    void FixedUpdate()
    {
        /*
         * Applies imaginary force on objects that comes from ammo.
         **/
        if (physicsObjects != null && physicsObjects.activeSelf)
        {
            TPSA_PhysicsFireObject tp = physicsObjects.GetComponent<TPSA_PhysicsFireObject>();
            if (tp == null || CurrentSelectedWeapon == null)
            {
                return;
            }
            if (CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
            {
                // Runs every physics step while the last fired object stays active, so the push is
                // continuous rather than a single impulse. Only the most recent object gets it,
                // because each shot overwrites physicsObjects.
                tp.SelfRigidBody.AddForce(CurrentSelectedWeapon.PhysicsFireObjectPosition.forward * (CurrentSelectedWeapon.Power + UnityEngine.Random.Range(1, 50)));
            }
        }
    }

    GameObject physicsObjects;

    void OnGUI()
    {
      
        Color previousColor = GUI.color;
        GUI.depth = 0;
        if(!HudMenuManager.instance.dialogueIsOpen)
        {
            // Aiming is forced on whenever time runs and the player is on foot. Update relies on
            // this flag.
            if (Time.time != 0 && Time.timeScale != 0 && gameObject.GetComponent<DriveVehicle>().isInVehicle == false)
            {
                DrawCrosshair = true;
                PController.IsAimed = true;
                if (!ActivateScope)
                {
                    if (enemyDetected)
                    {
                        Texture text = DetectedCrosshair;
                        if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.Crosshair != null)
                        {
                            text = CurrentSelectedWeapon.Crosshair;
                        }
                        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
                        // The crosshair is centred on screen. For example, with a width of 1920
                        // and a size of 80, x is 960 - 40 = 920.
                        GUI.DrawTexture(new Rect(Screen.width / 2 - (crosshairCurretSize * 0.5f), (Screen.height / 2) - crosshairCurretSize * 0.5f, crosshairCurretSize, crosshairCurretSize), text, ScaleMode.ScaleToFit, true, 0);
                        GUI.color = previousColor;
                    }
                    else
                    {
                        // If player is aiming at something, load crosshair setted by selected weapon.
                        Texture text = Crosshair;
                        if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.Crosshair != null)
                        {
                            text = CurrentSelectedWeapon.Crosshair;
                        }
                        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
                        GUI.DrawTexture(new Rect(Screen.width / 2 - (crosshairCurretSize * 0.5f), (Screen.height / 2) - crosshairCurretSize * 0.5f, crosshairCurretSize, crosshairCurretSize), text, ScaleMode.ScaleToFit, true, 0);
                        GUI.color = previousColor;
                    }
                }
            }
            else
            {
                DrawCrosshair = false;
                PController.IsAimed = false;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PickUpItems")
        {
            other.gameObject.SetActive(false);
        }
        if(other.gameObject.tag == "BombPlantPoint")
        {
            // The position is saved and restored around the controller swap so the player stays
            // put at the plant point. The trigger is deactivated so planting starts only once.
            playerPos = this.gameObject.transform.position;
            this.gameObject.GetComponent<Animator>().runtimeAnimatorController = bombPlantAnimator;
            this.gameObject.transform.position = playerPos;
            other.gameObject.SetActive(false);
            // After 5 seconds the locomotion controller comes back and the mission step continues.
            Invoke("OriginalAnimator",5f);
        }
    }

    Vector3 playerPos;


    void OriginalAnimator()
    {
        // The player is put back at the position saved when planting started.
        this.gameObject.GetComponent<Animator>().runtimeAnimatorController = locomotionAnimator;
        this.gameObject.transform.position = playerPos;
        // Needs a scene object named "BombVan" with at least one child. The first child is shown
        // once the bomb is planted.
        GameObject.Find("BombVan").transform.GetChild(0).gameObject.SetActive(true);

        // The mission is opened only when the current mission is the plant-bomb type, but the
        // timer and message below are shown in every case.
        if (GameController.Instance.missionManager.currentType == MissionManager.MisisonType.PlantBomb)
        {
            GameController.Instance.missionManager.OpenMission();
        }
        MissionTimeToShow();
        MessageToShow();
    }

    void MissionTimeToShow()
    {
        LevelsManager.instance.timeToActivate.gameObject.SetActive(true);
        LevelsManager.instance.timer.GetComponent<Timerscript>().enabled = true;
        // The countdown starts from the mission manager's missionTime.
        LevelsManager.instance.timer.GetComponent<Timerscript>().time = GameController.Instance.missionManager.GetComponent<MissionManager>().missionTime;

    }
    void MessageToShow()
    {
        // The checkpoint needs at least one entry in OpenObjects.
        GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().OpenObjects[ 0 ].gameObject.SetActive(true);
        GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().informationText.text = GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().message;
        FindObjectOfType<ObjectiveTextTyper>().WriteText();
    }
    /// <summary>
    /// Selects the next weapon.
    /// </summary>
    public void SelectNextWeapon()
    {
        // Makes next weapon active. Example: If player has 4 weapons and weapon 3 is active,
        // this method will deactivate Weapon 3 and activate Weapon 4.
        if (HasAnyWeapon())
        {
            WeaponsForward();
        }
        else
        {
            DeactivateAllWeapons();
        }
    }

    /// <summary>
    /// Selects the previous weapon.
    /// </summary>
    public void SelectPrevWeapon()
    {
        // This method makes previous weapon active. Example: If player has 4 weapons and weapon 4 is
        // active, this method will deactivate weapon 4 and activate weapon 3.
        if (HasAnyWeapon())
        {
            WeaponsBackward();
        }
        else
        {
            DeactivateAllWeapons();
        }
    }
    public void unselectAllWeapons()
    {
        if (HasWeaponSelected())
        {
            //Start knife unselect animation
            PController.PAnimator.SetInteger("Weapon", 0);
            //Deactivate Iks
            PController.IKArmSolver.IsActive = false;
            DeactivateSelectedWeapon();
            DeactivateAllWeapons(false);
        }
    }

    private void WeaponsForward()
    {
        if (HasWeaponSelected())
        {
            int weaponsLength = Weapons.Length;
            int currWeaponIndex = GetCurrentWeaponIndex();
            int nextWeaponIndex = currWeaponIndex + 1;

            DeactivateSelectedWeapon();

            // Past the last slot, the cycle goes through DeactivateAllWeapons, which lands on
            // weapon 0 if it is owned.
            if (nextWeaponIndex > (weaponsLength - 1))
            {
                // Deactivate all weapon and start knife unselect animation
                DeactivateAllWeapons();
            }
            else
            {
                bool weaponFound = false;
                // Skips slots the player doesn't own. If none remain ahead, the selection resets
                // as above.
                for (int i = nextWeaponIndex; i < weaponsLength; i++) // Next weapon.
                {
                    if (Weapons[i].HasWeapon)
                    {
                        weaponFound = true;
                        SelectWeaponByIndex(i);
                        return;
                    }
                }
                if (!weaponFound)
                {
                    DeactivateAllWeapons();
                }
            }
        }
        else
        {
            // Select the first owned weapon if there is no weapon selected.
            SelectWeaponByIndex(Array.FindIndex(Weapons, w => w.HasWeapon));
        }
    }

    private void WeaponsBackward()
    {
        if (HasWeaponSelected())
        {
            int currWeaponIndex = GetCurrentWeaponIndex();
            int prevWeaponIndex = currWeaponIndex - 1;

            DeactivateSelectedWeapon();

            // At slot 0 there is nothing before it, so the selection resets, which reselects slot
            // 0 if owned.
            if (prevWeaponIndex >= 0)
            {
                bool weaponFound = false;
                for (int i = prevWeaponIndex; i >= 0; i--) // Previous weapon. 
                {
                    if (Weapons[i].HasWeapon)
                    {
                        weaponFound = true;
                        SelectWeaponByIndex(i);
                        return;
                    }
                }
                if (!weaponFound)
                {
                    DeactivateAllWeapons();
                }
            }
            else
            {
                DeactivateAllWeapons();
            }
        }
        else
        {
            // Select the last owned weapon if there is no weapon selected.
            SelectWeaponByIndex(Array.FindLastIndex(Weapons, w => w.HasWeapon));
        }
    }

    /// <summary>
    /// Selects the weapon by index.
    /// </summary>
    /// <param name="weaponIndex">Weapon index.</param>
    public void SelectWeaponByIndex(int weaponIndex)
    {
        if (HowManyWeaponsPlayerHas() == 0)
        {
            return;
        }

        // Out-of-range indices are not checked here. Only owned, non-null slots are selected.
        if (Weapons[weaponIndex] != null && Weapons[weaponIndex].HasWeapon)
        {
            SelectWeapon(Weapons[weaponIndex].WeaponId);
        }
    }

    /// <summary>
    /// Selects the weapon.
    /// </summary>
    /// <param name="weaponId">Weapon I.</param>
    public void SelectWeapon(int weaponId)
    {
        // With no weapons owned, the current selection flags are left untouched.
        if (HowManyWeaponsPlayerHas() == 0)
        {
            return;
        }

        int weaponsLength = Weapons.Length;
        for (int i = 0; i < weaponsLength; i++) // Paths each available weapon.
        {
            
            // Every owned entry with this id is selected and all others are cleared. This only
            // activates objects; the previous weapon's object is hidden by the caller beforehand.
            if (Weapons[i].HasWeapon && Weapons[i].WeaponId == weaponId)
            {
                Weapons[i].IsSelected = true;
                CurrentSelectedWeapon = Weapons[i];
                PController.WeaponId = Weapons[i].WeaponId;
                // Sends current Weapon left hand IK to PController.
                PController.IKArmSolver.Target = Weapons[i].LeftHandIK;
                // Sends current Weapon right hand rotation adjust to PController.
                PController.AimController.RightHandRotationAdjust = Weapons[i].RightHandRotationAdjust;

                ActivateSelectedWeapon();

            }
            else
            {
                Weapons[i].IsSelected = false;
            }

        }
    }

    /// <summary>
    /// Gets the index of the current weapon.
    /// </summary>
    /// <returns>The current weapon index.</returns>
    public int GetCurrentWeaponIndex()
    {
        // Returns 0 when nothing is selected, which looks the same as index 0. Callers check
        // HasWeaponSelected first. If several entries are flagged, the last one wins.
        int index = 0;

        int weaponsLength = Weapons.Length;
        for (int i = 0; i < weaponsLength; i++) // Paths each weapons.
        {
            if (Weapons[i].HasWeapon && Weapons[i].IsSelected)
            {
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// Determines whether this instance has any weapon.
    /// </summary>
    /// <returns><c>true</c> if this instance has any Weapon; otherwise, <c>false</c>.</returns>
    public bool HasAnyWeapon()
    {
        bool hasWeapon = false;

        if (HowManyWeaponsPlayerHas() > 0)
        {
            hasWeapon = true;
        }

        return hasWeapon;
    }

    /// <summary>
    /// Count how many weapons the player currently have.
    /// </summary>
    /// <returns>The player weapons count.</returns>
    public int HowManyWeaponsPlayerHas()
    {
        int hasTotalWeapons = 0;

        // Gets the length of Weapons property.
        int weaponsLength = Weapons.Length;
        if (weaponsLength > 0)
        {
            for (int i = 0; i < weaponsLength; i++) // Paths each weapons.
            {
                if (Weapons[i].HasWeapon)
                {
                    // Counts how many weapons active.
                    hasTotalWeapons++;
                }
            }
        }

        return hasTotalWeapons;
    }

    /// <summary>
    /// Activates the selected weapon.
    /// </summary>
    public void ActivateSelectedWeapon()
    {
        if (CurrentSelectedWeapon != null)
        {
            // Toggles only when the state differs, so repeated calls do nothing.
            if (CurrentSelectedWeapon.IsSelected && !CurrentSelectedWeapon.WeaponGM.activeSelf)
            {
                // Activates current selected weapon.
                CurrentSelectedWeapon.WeaponGM.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Deactivates the selected weapon.
    /// </summary>
    public void DeactivateSelectedWeapon()
    {
        if (CurrentSelectedWeapon != null)
        {
            if (CurrentSelectedWeapon.IsSelected && CurrentSelectedWeapon.WeaponGM.activeSelf)
            {
                // Deactivates current selected weapon.
                CurrentSelectedWeapon.WeaponGM.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Deactivates all weapons.
    /// </summary>
    public void DeactivateAllWeapons(bool selectFirst = true)
    {
        for (int i = 0; i < Weapons.Length; i++) // Paths each weapon on property.
        {
            // Entries with no Weapon transform are skipped and keep their IsSelected flag.
            if (Weapons[i] == null)
            {
                continue;
            }
            if (Weapons[i].Weapon == null)
            {
                continue;
            }
            Weapons[i].IsSelected = false;
            // Hides the Weapon transform's object. Activate and Deactivate work on WeaponGM
            // instead.
            Weapons[i].Weapon.gameObject.SetActive(false);
        }

        CurrentSelectedWeapon = null;
        PController.WeaponId = 0;
        // After clearing the selection this reselects index 0 whenever the player owns it, unless
        // selectFirst is false. "Deactivate all" therefore ends on the first weapon, and the forward
        // and backward cycles wrap back to it.
        if (selectFirst)
        {
            SelectWeaponByIndex(0);
        }
        SetGunSprite();
    }

    /// <summary>
    /// Determines whether this instance has weapon selected.
    /// </summary>
    /// <returns><c>true</c> if this instance has weapon selected; otherwise, <c>false</c>.</returns>
    public bool HasWeaponSelected()
    {
        // Needs both a current weapon and its IsSelected flag.
        if (CurrentSelectedWeapon != null)
        {
            if (CurrentSelectedWeapon.IsSelected)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Instantiate muzzle flash object and put it in child. We keep muzzle flash as child to change
    /// its direction when player moves.
    /// </summary>
    private void createMuzzleFlash()
    {
        // If there is no muzzle flash position or muzzle flash object, stop method.
        if (CurrentSelectedWeapon.MuzzleFlashPosition == null || CurrentSelectedWeapon.MuzzleFlash == null)
        {
            return;
        }

        // Changes current muzzle flash rotation.
        CurrentSelectedWeapon.MuzzleFlashPosition.transform.localRotation *= Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
        // Caches current muzzle flash rotation.
        Quaternion muzzleRotation = CurrentSelectedWeapon.MuzzleFlashPosition.transform.rotation;
        // Current maquine position.
        Vector3 muzzlePosition = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;
        // Instantiate a neww muzzle flash.
        GameObject muzzInstance = Instantiate(CurrentSelectedWeapon.MuzzleFlash, muzzlePosition, muzzleRotation);
        // Make another muzzle flash child of weapon position that we are looking to change its rotation.
        TPSA_Utils.SetParentToObject(muzzInstance, CurrentSelectedWeapon.MuzzleFlashPosition);
    }

    /// <summary>
    /// Creates the weapon capsule.
    /// </summary>
    private void createCapsule()
    {
        if (CurrentSelectedWeapon.Capsule == null)
        {
            return;
        }

        // Spawns 0.2 units above the weapon with a random spin. The capsule prefab needs a
        // Rigidbody.
        GameObject cs = Instantiate(CurrentSelectedWeapon.Capsule, CurrentSelectedWeapon.Weapon.position + new Vector3(0, 0.2f, 0), UnityEngine.Random.rotation);
        if (CurrentSelectedWeapon.CapsulePosition == null)
        {
            // If capsule position is not assigned on inspector, use weapon position.
            cs.GetComponent<Rigidbody>().AddForce(CurrentSelectedWeapon.Weapon.right * (CurrentSelectedWeapon.CapsuleForce + UnityEngine.Random.Range(1, 50)));
        }
        else
        {
            // Applies force to capsule.
            cs.GetComponent<Rigidbody>().AddForce(CurrentSelectedWeapon.CapsulePosition.right * (CurrentSelectedWeapon.CapsuleForce + UnityEngine.Random.Range(1, 50)));
        }
    }

    /// <summary>
    /// Creates the bullet mark.
    /// </summary>
    /// <param name="hit">Raycast hit information.</param>
    private void createBulletMark(RaycastHit hit)
    {
    }

    /// <summary>
    /// Used to make it easier to shoot car lights, etc.
    /// </summary>
    public void WhileShooting()
    {
        if (CurrentSelectedWeapon != null)
        {
            if (CurrentSelectedWeapon.BulletsLeft > 0)
            {
                // Crosshairs animate their size each frame.
                crosshairCurretSize = Mathf.SmoothDamp(crosshairCurretSize, crosshairMaxSize, ref crosshairAnimSpeed, CrosshairSmoothTime);

                if (CurrentSelectedWeapon.ShootSound != null)
                {
                    // Plays shoot sound.
                    TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.ShootSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1);
                }
                // Decreases 1 bullet per shot.
                CurrentSelectedWeapon.BulletsLeft--;

                // Call to effect methods.
                createCapsule();
                createMuzzleFlash(); 

                // Check what kind of shoot type weapon use.
                if (CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Raycast)
                {
                    RaycastFire();
                }
                else if (CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Physics)
                {
                    PhysicsFire();
                }
                else if (CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Trajectory)
                {
                    TrajectoryFire();
                }
            }
            else
            {
                // Delay to play click sound if there is no bullets.
                if (lastTimePlayedFX < Time.time)
                {
                    // Shares its timer with the impact effect sound in RaycastFire, so an empty
                    // click and an impact sound can block each other for up to a second.
                    lastTimePlayedFX = Time.time + 1.0f;

                    if (CurrentSelectedWeapon.NoBulletsSound != null)
                    {
                        // Play sound for click without ammo.
                        TPSA_Utils.PlaySoundAtPosition(CurrentSelectedWeapon.NoBulletsSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1);
                    }
                }
            }
        }
    }

    public void WhileReloading()
    {
        // Reloads only while boxes remain. UseBulletBox checks again and clamps negative counts to
        // 0.
        if (CurrentSelectedWeapon.BulletBoxCount > 0)
        {
            UseBulletBox();
        }
    }

    /// <summary>
    /// Method to player reload.
    /// </summary>
    public void UseBulletBox()
    {
        // This method will be called by event tied on reload animations.
        if (CurrentSelectedWeapon.BulletBoxCount <= 0)
        {
            CurrentSelectedWeapon.BulletBoxCount = 0;
            return;
        }
        // Update bullet boxes.
        CurrentSelectedWeapon.BulletBoxCount--;
        // Update total bullets.
        CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.MaxBullets;
    }

    /// <summary>
    /// Pickups the weapon.
    /// </summary>
    /// <param name="weaponId">Weapon identifier.</param>
    public void PickUpWeapon(int weaponId)
    {
        // Method to player pickup weapon. Is called when player collides with weapon prefab.
        foreach (TPSA_WeaponConfig wpConfig in Weapons) // Paths each Wepon config. 
        {
            // Every config with a matching id is marked owned, then selected.
            if (wpConfig.WeaponId == weaponId) // Check if current weapon is the same id player collided.
            {
                wpConfig.HasWeapon = true; // Activate weapon boolean. 
                DeactivateSelectedWeapon(); // Hides the weapon held until now.
                SelectWeapon(weaponId); // Selects weapon as current weapon.
            }
        }
    }

    /// <summary>
    /// Pickup bullet boxes to be used while reloads.
    /// </summary>
    /// <param name="qtd">Boxes quantity.</param>
    /// <param name="tp">Bullet type.</param>
    public void PickBulletBox(int qtd, TPSA_BulletType.Type tp)
    {
        foreach (TPSA_WeaponConfig wpConfig in Weapons)
        {
            if (wpConfig.BulletType == tp)
            {
                // Every weapon sharing this bullet type gets the boxes, capped at BulletBoxMax.
                // For example, 3 + 4 with a max of 5 gives 5.
                wpConfig.BulletBoxCount += qtd;

                if (wpConfig.BulletBoxCount > wpConfig.BulletBoxMax)
                {
                    wpConfig.BulletBoxCount = wpConfig.BulletBoxMax;
                }
            }
        }
    }

    /// <summary>
    /// Calculates the distance between player and target.
    /// </summary>
    /// <param name="_range">Range.</param>
    private void CalculateDistance(float _range)
    {
        if (Camera.main != null)
        {
            RaycastHit mouseHit;
            Ray mouseRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            bool hitCollider = false;
            enemyDetected = false;
            // If camera raycast hits something.
            if (Physics.Raycast(mouseRay.origin, mouseRay.direction, out mouseHit, _range))
            {
                if (mouseHit.collider != null && mouseHit.collider.tag != null && mouseHit.collider.tag != string.Empty && mouseHit.collider.tag != "Untagged")
                {
                    if(mouseHit.collider.tag == "Body" || mouseHit.collider.tag == "Human" || mouseHit.collider.tag == "Vehicle" || mouseHit.collider.tag == "trafficCar")
                    {
                        enemyDetected = true;
                    }
                    else
                    {
                        enemyDetected = false;
                    }
                    // Add the tag of the target to our own tag.
                    this.tag = mouseHit.collider.tag;
                    hitCollider = true;
                    DistanceToTarget = Vector3.Distance(mouseHit.point, PController.AimController.Character.position);
                }
            }
            else
            {
                hitCollider = false;
                DistanceToTarget = _range;
            }

            // True only for a tagged hit closer than the minimum. With the default of 4, a target
            // 3 units away sets it and one 5 units away clears it.
            if (DistanceToTarget > 0f && DistanceToTarget < MinimumDistanceToAim && hitCollider)
            {
                ReachMinimumDistance = true;
            }
            else
            {
                ReachMinimumDistance = false;
            }
        }
    }

    /// <summary>
    /// Instantiate particle method.
    /// </summary>
    /// <returns>The particle.</returns>
    /// <param name="hit">Raycast Hit information.</param>
    /// <param name="particle">Particle.</param>
    private GameObject InstantiateParticle(RaycastHit hit, GameObject particle)
    {
        // Compute the rotation of the particle 
        Quaternion hitRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
        GameObject go = Instantiate(particle, hit.point, hitRot);
        // Set the parent to the hit position
        go.transform.parent = hit.transform;
        return go;
    }

    /// <summary>
    /// Melees the attack.
    /// </summary>
    /// <param name="gm">Gm.</param>
    /// <param name="hit">Hit.</param>
    public void MeleeAttack(GameObject gm, RaycastHit hit)
    {
        // Create a damage to send.
        TPSA_Damage Damage = new TPSA_Damage();
        Damage.hit = hit;
        // gm must have a Collider. Its tag also chooses the hit particle.
        Damage.collider = gm.GetComponent<Collider>();
        Damage.ray = new Ray();
        Damage.Damage = CurrentSelectedWeapon.Damage;
        Damage.Power = CurrentSelectedWeapon.Power;
        // Send the damage to TPSA_Health.
        gm.GetComponent<Collider>().SendMessageUpwards("ReceiveDamage", Damage, SendMessageOptions.DontRequireReceiver);
        // Instantiate Particles.
        GameObject particle = TPSA_HitParticle.Instance.SelectHitParticle(gm.GetComponent<Collider>().tag);
        if (particle != null)
        {
            InstantiateParticle(hit, particle);
        }
    }

    /// <summary>
    /// Raycast fire type.
    /// </summary>
    private void RaycastFire()
    {
        // Raycast fire works with bullets, we use RaycastHit, create a temporary position to calculate shoot direction,
        // apply physica forces, send damage and apply particles.
        if (!HasWeaponSelected())
        {
            return;
        }

        for (int i = 0; i < CurrentSelectedWeapon.BulletPerShot; i++)
        {

            // Creates a temporary position.
            Vector3 tempPos;
            // RaycastHit information.
            RaycastHit hit;
            // We use Viewport to make the raycast from screen center position and use weapon accuracy to slightly modify the position of shoots.
            // Check if raycast from center of screen hits something. Use it as a reference to draw effects.
            Ray ray = PController.PCamera.CameraObject.ViewportPointToRay(new Vector3(0.5f + UnityEngine.Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0.5f + UnityEngine.Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0));
            if (Physics.Raycast(ray, out hit, CurrentSelectedWeapon.ShootRange))
            {
                // Calculates the temporary position to shoot direction.
                tempPos = -(hit.point - CurrentSelectedWeapon.MuzzleFlashPosition.position).normalized;
                // Make forces with direction and physics information.
            if (hit.rigidbody)
                {
                    // Any rigidbody gets pushed, tagged or not. Particles, sounds and damage only
                    // apply to tagged colliders.
                    hit.rigidbody.AddForceAtPosition(-CurrentSelectedWeapon.Power * tempPos, hit.point);
                }
                if (hit.collider != null && hit.collider.tag != null && hit.collider.tag != string.Empty && hit.collider.tag != "Untagged")
                {
                    // Send fire sound.
                    int curRand = UnityEngine.Random.Range(0, 6);
                    if (curRand == 0 || curRand == 3 || curRand == 6)
                    {
                        if (lastTimePlayedFX < Time.time)
                        {
                            lastTimePlayedFX = Time.time + 1.0f;
                            TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectRandomFxAudio(), hit.point, 1, hit.transform, 1);
                        }
                    }
                    // Create a particle on scene.
                    GameObject particle = TPSA_HitParticle.Instance.SelectHitParticle(hit.collider.tag);
                    if (particle != null)
                    {
                        InstantiateParticle(hit, particle);
                    }
                    if (lastTimePlayedHit < Time.time)
                    {
                        // Hit sounds are spaced at least 0.3 seconds apart across all rays and
                        // shots.
                        lastTimePlayedHit = Time.time + 0.3f;
                        TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectHitAudio(hit.collider.tag), hit.point, 1, hit.transform, 1.6f);
                    }
                    // Create an damage system.
                    TPSA_Damage Damage = new TPSA_Damage();
                    Damage.hit = hit;
                    Damage.collider = hit.collider;
                    Damage.ray = ray;
                    Damage.Damage = CurrentSelectedWeapon.Damage;
                    Damage.Power = CurrentSelectedWeapon.Power;
                    // Finally, sends the damage to TPSA_Health.
                    hit.collider.SendMessageUpwards("ReceiveDamage", Damage, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Physics fire.
    /// </summary>
    private void PhysicsFire()
    {
        // Check if there is an object to instantiate on scene and its position to do it.
        if (CurrentSelectedWeapon.PhysicsFireObject != null && CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
        {
            // Create a damage object.
            TPSA_Damage Damage = new TPSA_Damage();
            Damage.hit = new RaycastHit();
            Damage.collider = null;
            Damage.ray = new Ray();
            Damage.Damage = CurrentSelectedWeapon.Damage;
            Damage.Power = CurrentSelectedWeapon.Power;

            // Sets the object to raycast information be sent with damage to impacted object.
            RaycastHit hit;
            // We use Viewport to make the raycast from screen center position and use weapon accuracy to slightly modify the position of shoots.
            Ray ray = PController.PCamera.CameraObject.ViewportPointToRay(new Vector3(0.5f + UnityEngine.Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0.5f + UnityEngine.Random.Range(-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy), 0));
            Physics.Raycast(ray, out hit, CurrentSelectedWeapon.ShootRange);

            // Instantiate Physics object and sets its position.
            GameObject po = Instantiate(CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
            // PhysicsFireObject is responsible to apply physics to the created object.
            TPSA_PhysicsFireObject tpPo = po.GetComponent<TPSA_PhysicsFireObject>();
            // As created object is placed at the fire position, it need to receive damage sending scheme.
            tpPo.DamageInformation = Damage;

            // Changes the boolean isKinematic to false to make object physics works.
            Rigidbody rb = po.GetComponent<Rigidbody>();
            // Physics is switched on and the trigger is turned off so the spawned object falls and
            // collides.
            rb.isKinematic = false;
            rb.GetComponent<Collider>().isTrigger = false;

            // This physicsObjects variable is used on FixedUpdate method. We did this to not use Update method
            // to control weapon fire, working like weapon firing is not frame dependent, because original
            // method was in Update, if players has more frame rate than 30(old standard), the fire will work faster.
            // So, whenever firing, we use physicsObjects and FixedUpdate to apply forces.
            physicsObjects = po;
        }
    }

    /// <summary>
    /// Trajectory fire.
    /// </summary>
    private void TrajectoryFire()
    {
        // Create a damage object to transport to instantiated object to impacted object.
        TPSA_Damage Damage = new TPSA_Damage();
        Damage.hit = new RaycastHit();
        Damage.collider = null;
        Damage.ray = new Ray();
        Damage.Damage = CurrentSelectedWeapon.Damage;
        Damage.Power = CurrentSelectedWeapon.Power;

        GameObject po = Instantiate(CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
        TPSA_PhysicsFireObject tpPo = po.GetComponent<TPSA_PhysicsFireObject>();
        tpPo.DamageInformation = Damage;

        Rigidbody rb = po.GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.GetComponent<Collider>().isTrigger = false;
        // Any velocity from the prefab is cleared so the arc comes only from the starting-velocity
        // impulse. This object is not stored in physicsObjects, so FixedUpdate never pushes it.
        rb.velocity = Vector3.zero;
        rb.AddForce(PController.GetStartingVelocity(), ForceMode.Impulse);

        // As fire happens, trajectory object will follow a path summed with physics and velocity applied when it is instantiated.
    }
}
