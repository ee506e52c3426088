using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ControlFreak2;

public class TPSA_PlayerController : MonoBehaviour
{
    public bool isInVehicle = false;
    public float Health = 100;
    public float MaxHealth = 100;
    public int Bandages = 2;
    public int MaxBandages = 5;
    public float CurrentSpeed;
    public float CurrentHorizontalSpeed;
    public float TurnRate;
    public float GravityForce = 70;
    public int WeaponId = 0;
    public bool IsDead = false;
    public bool IsAimed = false;
    public bool IsCrouched = false;
    public bool CanTurn = false;
    public bool CanPickup = false;
    public bool IsHoldingWeapon = false;
    public bool IsShooting = false;
    public bool IsReloading = false;
    public bool IsGrounded = false;
    public bool IsAttacking = false;
    public bool IsHealing = false;
    public bool UseMelee = false;
    public bool IsInCover = false;
    public bool IsHoldingGrenade = false;

    public bool isAimPRessed = false;
    public bool isShootEnabled = false;
    public CapsuleCollider PCollider;
    public TPSA_AimController AimController;
    public TPSA_IKArmSolver IKArmSolver;
    public TPSA_WeaponController PWController;
    public TPSA_PlayerCamera PCamera;
    public Animator PAnimator;
    public GameObject RagDoll;
    public LayerMask WalkableLayer;
    public bool ForceAimForTesting = false;
    public LineRenderer PredictionLine;
    Transform PTransform;
    Rigidbody PRigidBody;
    bool startedJump = false;
    bool isPassingOver = false;
    bool isRolling = false;
    bool RollingStarted = false;
    bool isPickingObject = false;
    bool wasFalling = false;
    bool wasHealing = false;
    bool wasUncovering = false;
    TPSA_PickObject objectToPickup = null;
    int NoWeaponHashTag = Animator.StringToHash("NoWeapon");
    int PickObjectHashTag = Animator.StringToHash("PickObject");
    int JumpHashTag = Animator.StringToHash("Jump");
    int FallHashTag = Animator.StringToHash("Fall");
    int LandHashTag = Animator.StringToHash("Land");
    int RollHashTag = Animator.StringToHash("Roll");
    int HealHashTag = Animator.StringToHash("Heal");
    int StartCoverHashTag = Animator.StringToHash("StartCover");
    int CoverHashTag = Animator.StringToHash("Cover");
    int HitHashTag = Animator.StringToHash("Hit");
    int GrenadeHashTag = Animator.StringToHash("Grenade");
    int AttackHashTag = Animator.StringToHash("Attack");
    float lastShootTime = 0;
    float oldColliderHeight = 0f;
    float jumpHeight = 0f;
    string jumpType = string.Empty;
    bool landed = false;
    float cameraX = 0f;
    bool processCharRotation = true;

    bool reachCoverLimit = false;
    RaycastHit coverHit;

    Vector3 pTop = Vector3.zero;
    Vector3 pMiddle = Vector3.zero;
    Vector3 pDown = Vector3.zero;

    private Vector3 startingVelocity = Vector3.zero;
    private float lob = 0.75f;

    public Transform hero;
    public Rigidbody rb;
    public float mX;
    [HideInInspector]
    public float h;
    [HideInInspector]
    public float v;
    [HideInInspector]
    private bool grounded;
    private float groundTime;
    private bool doFly;

    private bool isSniperactive;
    public GameObject zoomButton;

    public bool Grounded
    {
        get
        {
            return grounded;
        }
    }
    private void Start()
    {
        if (PCollider != null)
        {
            oldColliderHeight = PCollider.height;
        }

        if (PRigidBody == null)
        {
            PRigidBody = GetComponent<Rigidbody>();
        }

        PTransform = transform;

        PredictionLine.SetWidth(0.2f, 0.2f);

        startingVelocity = PTransform.position;
    }

    void Awake()
    {
        if (AimController == null)
        {
            AimController = gameObject.GetComponent<TPSA_AimController>();
        }

        if (PAnimator == null)
        {
            PAnimator = gameObject.GetComponent<Animator>();
        }

        PTransform = transform;

        float PlayerHeight = PTransform.lossyScale.y;
        float PlayerHeightHalf = PlayerHeight / 2;

        Vector3 topAdd = new Vector3(0, PlayerHeight + 1, 0);
        Vector3 downAdd = new Vector3(0, 0.5f, 0);
        Vector3 middleAdd = new Vector3(0, PlayerHeightHalf + 0.5f, 0);

        pTop = PTransform.position + Vector3.up + topAdd;
        pMiddle = PTransform.position + Vector3.up + middleAdd;
        pDown = PTransform.position + Vector3.up - downAdd;
    }

    public float m_JumpPower = 15f;
    public float diveRotSpeed = 1f;
    public float flySpeed = 7.5f;
    public float flyRotSpeed = 1f;
    public float flyDrag = 1.4f;
    public bool canFly = true;
    public float AirTimeToGameOver = 10f;
    public float m_MoveSpeedMultiplier = 2f;
    [SerializeField] private float m_GroundCheckDistance = 0.1f;

    private void Update()
    {
        // Zoom button is only shown while the sniper is selected
        if (WeaponId == 5 && !isSniperactive)
        {
            zoomButton.SetActive(true);
            isSniperactive = true;
        }
        else if (WeaponId != 5 && isSniperactive)
        {
            AIContoller.manager.playerContoller.isAimPRessed = false;
            AIContoller.manager.playerContoller.IsAimed = false;
            zoomButton.SetActive(false);
            isSniperactive = false;
        }

        if (isInVehicle)
        {
            return;
        }

        if (Health <= 0)
        {
            IsDead = true;
        }

        if (IsDead)
        {
            PCamera.CanControll = false;
            return;
        }

        ApplySpeed();
        WeaponCheck();
        HandleInput();
        WaitStartCover();
        WaitPickObject();
        WaitStepOver();
        WaitUncover();
        WaitRoll();
        WaitHeal();
        WaitHit();

        if (PAnimator.GetBool("Aim") != IsAimed)
        {
            PAnimator.SetBool("Aim", IsAimed);
        }

        if (PAnimator.GetBool("Grenade") != IsHoldingGrenade)
        {
            PAnimator.SetBool("Grenade", IsHoldingGrenade);
        }
        if (IsHoldingGrenade)
        {
            if (!PredictionLine.enabled)
            {
                PredictionLine.enabled = true;
            }
            startingVelocity = GetTrajectoryVelocity(PCamera.LookAt.position,
                                  GetTargetPosition(),
                                  lob,
                                 new Vector3(0, -9.8f, 0));
            lob = Mathf.Clamp(lob, 0.1f, 1.5f);
            UpdatePredictionLine();
        }
        else
        {
            if (PredictionLine.enabled) PredictionLine.enabled = false;
        }

        if (PAnimator.GetBool("Turn") != CanTurn)
        {
            PAnimator.SetBool("Turn", CanTurn);
        }

        IsGrounded = CheckGroundStatus();

        AimController.Active = IsAimed;

        if (IKArmSolver != null)
        {
            IKArmSolver.IsActive = IsHoldingWeapon;
        }

        if (PCamera != null)
        {
            PCamera.IsAimed = IsAimed;
            PCamera.IsCrouched = IsCrouched;
        }

        LimitCoverMovement();

        if (!IsGrounded)
        {
            PAnimator.SetFloat("Jump", rb.velocity.y);
        }

        if (PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.None && !PWController.CurrentSelectedWeapon.UseScope && WeaponId != 5)
        {
            PlayerUIController.Instance.scope.SetActive(false);
        }
        gameObject.tag = "Player";
    }

    private void LateUpdate()
    {
        if (isInVehicle)
        {
            return;
        }

        if (IsDead == false && PCamera != null)
        {
            cameraX = PCamera.AimX;

            if (processCharRotation)
            {
                ProcessCharacterRotation();
            }
        }
    }

    bool checkIsGrounded()
    {
        return Physics.CheckCapsule(PCollider.bounds.center, new Vector3(PCollider.bounds.center.x, PCollider.bounds.min.y, PCollider.bounds.center.z), 0.22f, WalkableLayer);
    }

    private bool CheckGroundStatus()
    {
        RaycastHit hitInfo;
#if UNITY_EDITOR
        // helper to visualise the ground check ray in the scene view
        Debug.DrawLine(transform.position + (Vector3.up * 0.1f), transform.position + (Vector3.up * 0.1f) + (Vector3.down * m_GroundCheckDistance));
#endif
        // 0.1f is a small offset to start the ray from inside the character
        // it is also good to note that the transform position in the sample assets is at the base of the character
        if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance))
        {
            return true;
        }
        return false;
    }

    void setPlayerPoints()
    {
        float PlayerHeight = PTransform.lossyScale.y;
        float PlayerHeightHalf = PlayerHeight / 2;

        Vector3 topAdd = new Vector3(0, PlayerHeight + 1, 0);
        Vector3 downAdd = new Vector3(0, 0.5f, 0);
        Vector3 middleAdd = new Vector3(0, PlayerHeightHalf + 0.5f, 0);

        pTop = PTransform.position + Vector3.up + topAdd;
        pMiddle = PTransform.position + Vector3.up + middleAdd;
        pDown = PTransform.position + Vector3.up - downAdd;
    }

    void FixedUpdate()
    {
        if (isInVehicle)
        {
            PAnimator.SetFloat("VerticalSpeed", 0f);
            PAnimator.SetFloat("HorizontalSpeed", 0f);
            PAnimator.SetFloat("TurnRate", 0f);
            return;
        }

        if (IsDead)
        {
            return;
        }

        if (startedJump)
        {
            if (currentStateInfoTag(0) == JumpHashTag)
            {
                float normalized = currentAnimationTime(0);

                if (normalized > 0.65f)
                {
                    ApplyGravity();
                }
            }
            else
            {
                startedJump = false;
            }

        }
        else if (!IsGrounded && !isJumping)
        {
            ApplyGravity();
            FallLand();
        }
        else {
            FallLand();
        }


        if (!startedJump && CurrentSpeed > 0)
        {
            ApplyGravity();
        }


        if (!IsAimed)
        {
            PlayerUIController.Instance.scope.SetActive(false);
        }
    }

    void _Fly()
    {
        rb.drag = flyDrag;

        if (mX != 0)
            hero.Rotate(0, mX * Time.fixedDeltaTime * diveRotSpeed * 55, 0, Space.Self);

        if (h != 0 || v != 0)
        {
            Vector3 dir = hero.right * h * 5f + PCamera.transform.forward * v;

            if (grounded)
            {
                groundTime += Time.deltaTime;
                if (groundTime > .6f)
                {
                    rb.velocity = Vector3.Lerp(Vector3.zero, Vector3.up * 22f, groundTime);
                    groundTime = 0;
                }
            }
            else
                rb.velocity = dir.normalized * flySpeed;
        }

        PAnimator.SetBool("IsFlying", isFlying);
        PAnimator.SetFloat("AxisX", h, 0.5f, Time.deltaTime);
        PAnimator.SetFloat("AxisY", v, 0.5f, Time.deltaTime);
    }


    public void OnAnimatorMove()
    {
        if (!isFlying && Time.deltaTime > 0)
        {
            Vector3 v = (PAnimator.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;

            // we preserve the existing y part of the current velocity.
            v.y = rb.velocity.y;
            rb.velocity = v;
        }
    }

    bool isFlying;
    float inAirTime = 0;
    public GameObject[] flightParticles;

    public void ToggleFlying()
    {
        doFly = !isFlying;

        if (!doFly)
        {
            rb.useGravity = true;
            PAnimator.applyRootMotion = true;
            rb.drag = 1;
            isFlying = false;
            PAnimator.SetBool("IsFlying", isFlying);
        }
        else
        {
            if (IsCrouched)
            {
                ToggleCrouched();
            }

            rb.useGravity = false;
            doFly = false;
            PAnimator.applyRootMotion = false;
            rb.velocity = Vector3.up * 5;
            isFlying = true;
        }
        for (int i = 0; i < flightParticles.Length; i++)
        {
            flightParticles[i].SetActive(isFlying);
        }
        PlayerUIController.Instance.FlyingControlls(isFlying);
    }

    private void ProcessCharacterRotation()
    {
        if (PTransform == null)
        {
            return;
        }

        if (processCharRotation)
        {
            Vector3 newRot = new Vector3(0, cameraX * -0.8f, 0);

            PTransform.localEulerAngles = newRot;
        }
    }

    bool isJumping = false;
    void ApplySpeed()
    {
        float vSpeed = 0f;

        CurrentHorizontalSpeed = Mathf.Lerp(CurrentHorizontalSpeed, CF2Input.GetAxis("Joystick Move X"), 0.2f);
        if (CF2Input.GetAxis("Sprint") == 1)
        {
            PAnimator.speed = 1.5f;
        }
        else
        {
            PAnimator.speed = 1f;
        }
        vSpeed = CF2Input.GetAxis("Joystick Move Y");

        TurnRate = Mathf.Lerp(TurnRate, CF2Input.GetAxis("Mouse X"), 0.1f);

        if (!CanTurn)
        {
            if (vSpeed != 0f)
            {
                CurrentSpeed = Mathf.Lerp(CurrentSpeed, vSpeed, 0.09f);
            }
            else if (CurrentSpeed < -0.01f || CurrentSpeed > 0.01)
            {
                CurrentSpeed = Mathf.Lerp(CurrentSpeed, 0f, 0.09f);
            }
            else
            {
                CurrentSpeed = 0;
            }
        }
        else
        {
            CurrentSpeed = vSpeed;
        }

        PAnimator.SetFloat("VerticalSpeed", CurrentSpeed);
        PAnimator.SetFloat("HorizontalSpeed", CurrentHorizontalSpeed);
        PAnimator.SetFloat("TurnRate", TurnRate);

        if (PAnimator.GetBool("Crouch") != IsCrouched)
        {
            PAnimator.SetBool("Crouch", IsCrouched);
        }

        grounded = checkIsGrounded();

        if (isFlying)
        {
            h = CF2Input.GetAxis("Joystick Move X");
            v = CF2Input.GetAxis("Joystick Move Y");
            _Fly();
        }
    }

    void ApplyGravity()
    {
        if (isFlying || isJumping) return;
        if (currentStateInfoTag(0) == FallHashTag)
        {
            Vector3 move = new Vector3(PRigidBody.velocity.x, -1f, CurrentSpeed * 3);
            PRigidBody.AddForce(move * GravityForce);
            PRigidBody.AddRelativeForce(move * GravityForce);
        }
        else
        {
            Vector3 move = new Vector3(0f, -1f, 0f);
            PRigidBody.AddForce(move * GravityForce);
            if (CurrentSpeed > 0)
            {
                PRigidBody.AddRelativeForce(move * GravityForce);
            }
        }
        
    }

    void FallLand()
    {
        if (isFlying) return;
        bool falling = false;

        if (!IsGrounded && currentStateInfoTag(0) != RollHashTag)
        {
            landed = false;
            falling = true;
        }

        if (falling && !wasFalling)
        {
            wasFalling = true;
        }

        if (PAnimator.GetBool("Fall") != falling)
        {
            PAnimator.SetBool("Fall", falling);
        }

        if (wasFalling && IsGrounded)
        {
            if (!landed && !PAnimator.GetBool("Land"))
            {
                landed = true;
                PAnimator.SetBool("Land", true);
            }

            if (currentStateInfoTag(0) == LandHashTag)
            {
                PAnimator.SetBool("Land", false);
                wasFalling = false;
            }
        }
    }

    //UI
    public void ToggleCrouched()
    {
        if (IsGrounded)
        {
            IsCrouched = !IsCrouched;
        }
    }

    //UI
    public void ToggleScope()
    {
        if (IsGrounded && PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.None && PWController.CurrentSelectedWeapon.UseScope)
        {
            PWController.ActivateScope = !PWController.ActivateScope;
            PlayerUIController.Instance.scope.SetActive(PWController.ActivateScope);
            PlayerUIController.Instance.mainSlider.gameObject.SetActive(PWController.ActivateScope);
        }
    }

    void HandleInput()
    {
        if (IsDead)
        {
            return;
        }
        if ((CF2Input.GetButton("Fire2") || isAimPRessed) &&
             WeaponId > 0 && !wasFalling && !isPassingOver && !IsInCover && currentStateInfoTag(0) != RollHashTag && !isRolling && currentStateInfoTag(2) != HealHashTag && currentStateInfoTag(0) != CoverHashTag)
        {
            if (PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.None)
            {
                if (PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade)
                {
                    IsAimed = false;
                    IsHoldingGrenade = true;
                }
                else
                {
                    IsHoldingGrenade = false;
                    IsAimed = true;
                }
            }
            else
            {
                IsHoldingGrenade = false;
                IsAimed = false;
            }
        }
        else
        {
            IsCrouched = false;
            IsAimed = false;
            IsHoldingGrenade = false;
        }

        if (PWController.CurrentSelectedWeapon != null)
        {
            if (PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None || PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade)
            {
                UseMelee = true;
            }
            else
            {
                UseMelee = false;
            }
        }
        else
        {
            UseMelee = false;
        }

        if (!IsAimed)
        {
            IsCrouched = false;
        }

        if (!IsInCover && !PWController.ReachMinimumDistance && CF2Input.GetButton("Fire") && !UseMelee && PWController.CurrentSelectedWeapon != null && currentStateInfoTag(0) != RollHashTag && currentStateInfoTag(0) != CoverHashTag && currentStateInfoTag(2) != HealHashTag)
        {
            if (!isTutorialDone && TutorialManager.instance && TutorialManager.instance.currentTutorialState == TutorialManager.TUTORIAL_STATE.FIRE_TUTORIAL)
            {
                isTutorialDone = true;
                Invoke("HideFireTutorial", 1f);
            }
            if (PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.BulletsLeft > 0)
            {
                if (PWController.CurrentSelectedWeapon != null)
                {
                    if (PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.None && PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.Grenade)
                    {
                        IsAimed = true;
                    }
                    else
                    {
                        UseMelee = false;
                        IsHoldingGrenade = false;
                        IsAimed = false;
                    }
                }

                if (lastShootTime < Time.time)
                {
                    lastShootTime = Time.time + PWController.CurrentSelectedWeapon.ShootTimeout;
                    PWController.WhileShooting();
                    IsShooting = true;
                }
            }
            else
            {
                IsShooting = false;

                if (PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.BulletBoxCount > 0)
                {
                    Debug.Log("Reload");
                    PWController.WhileReloading();
                }
                else
                {
                    PWController.WhileShooting();
                }
            }
        }
        else
        {
            IsShooting = false;
            if (!IsAimed && PWController.CurrentSelectedWeapon != null && UseMelee && (CF2Input.GetButton("Fire") || isShootEnabled))
            {
                Debug.Log("Fire Button is being pressed for Melee");
                if (PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade)
                {
                    Debug.Log("Grenade");
                    IsHoldingGrenade = true;

                    if (lastShootTime < Time.time)
                    {
                        if (IsHoldingGrenade)
                        {
                            if (currentStateInfoTag(0) != GrenadeHashTag)
                            {
                                lastShootTime = Time.time + PWController.CurrentSelectedWeapon.ShootTimeout;
                                IsAttacking = true;
                                StartCoroutine(waitThrowGrenade());
                            }
                        }
                    }
                    else
                    {
                        IsAttacking = false;
                    }
                }
                else
                {
                    IsAttacking = true;
                }
            }
            else
            {
                IsAttacking = false;
            }
        }

        if (PAnimator.GetBool("UseMelee") != UseMelee)
        {
            PAnimator.SetBool("UseMelee", UseMelee);
        }

        if (IsHoldingGrenade)
        {
            if (PAnimator.GetBool("Shoot") != IsAttacking)
            {
                PAnimator.SetBool("Shoot", IsAttacking);
            }
        }
        else
        {
            if (PAnimator.GetBool("Shoot") != IsShooting)
            {
                PAnimator.SetBool("Shoot", IsShooting);
            }
        }

        if (PAnimator.GetBool("Attack") != IsAttacking)
        {
            PAnimator.SetBool("Attack", IsAttacking);
        }

        if (PAnimator.GetBool("Heal") != IsHealing)
        {
            PAnimator.SetBool("Heal", IsHealing);
        }

        if (CF2Input.GetKeyDown(KeyCode.Alpha1))
        {
            PWController.SelectPrevWeapon();
        }

        if (CF2Input.GetKeyDown(KeyCode.Alpha2))
        {
            PWController.SelectNextWeapon();
        }

        if (CanPickup && CF2Input.GetKeyDown(KeyCode.E) && canInteract())
        {
            PickObject();
        }

        if (CF2Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }

        if (CF2Input.GetKeyDown(KeyCode.X) && canInteract())
        {
            Cover();
        }

        if (IsInCover)
        {
            if (reachCoverLimit)
            {
                if (CurrentHorizontalSpeed != 0)
                {
                    if (CF2Input.GetKeyDown(KeyCode.W))
                    {
                        Uncover(false);
                    }
                    else if (CF2Input.GetKeyDown(KeyCode.Space))
                    {
                        Uncover(true);
                    }
                }
                else
                {
                    if (CF2Input.GetKeyDown(KeyCode.W))
                    {
                        Uncover(false);
                    }

                    if (CF2Input.GetKeyDown(KeyCode.Space))
                    {
                        Uncover(true);
                    }
                }
            }
            else
            {
                if (CF2Input.GetKeyDown(KeyCode.S))
                {
                    Uncover(false);
                }
            }
        }

        if (CF2Input.GetKeyDown(KeyCode.G) && canInteract())
        {
            Heal();
        }

        if (!CanPickup && CF2Input.GetKeyDown(KeyCode.E) && canInteract())
        {
            Roll();
        }

        if (!IsAimed)
        {
            if ((TurnRate != 0f && !IsAttacking && CurrentSpeed < 0.1f && CurrentSpeed > -0.1f && CurrentHorizontalSpeed < 0.1f && CurrentHorizontalSpeed > -0.1f) ||
                  (CurrentSpeed < 0 && CF2Input.GetKey(KeyCode.LeftShift)))
            {
                CanTurn = true;
            }
            else
            {
                CanTurn = false;
            }
        }
        else
        {
            CanTurn = false;
        }
    }

    /// <summary>
    /// Hides the Fire tutorial message once the player has pressed the fire button
    /// </summary>
    private void HideFireTutorial()
    {
        TutorialManager.instance.HideTutorial();
        PlayerUIController.Instance.ToggleScope();
        PlayerUIController.Instance.SetAimMode();
    }

    void Cover()
    {
        if (IsInCover)
        {
            return;
        }
        setPlayerPoints();
        if (Physics.Raycast(pMiddle, PTransform.forward, out coverHit, 0.5f))
        {
            PTransform.forward = -coverHit.normal;

            processCharRotation = false;
            PCamera.SetFreeRotation(true);

            IsInCover = true;
            PAnimator.SetBool("StartCover", true);
            PAnimator.SetBool("InCover", true);

            PAnimator.SetInteger("EvadeSide", 0);
        }
    }

    void Uncover(bool Evade)
    {
        if (!IsInCover)
        {
            return;
        }

        wasUncovering = true;
        IsInCover = false;

        int side = 0;

        if (Evade)
        {
            if (CurrentHorizontalSpeed > 0.1f)
            {
                side = 1;
            }
            else if (CurrentHorizontalSpeed < -0.1f)
            {
                side = -1;
            }
        }

        PAnimator.SetInteger("EvadeSide", side);
        PAnimator.SetBool("InCover", false);
    }

    void WaitStartCover()
    {
        if (!IsInCover || IsDead)
        {
            return;
        }

        if (StartCoverHashTag == currentStateInfoTag(0))
        {
            PAnimator.SetFloat("VerticalSpeed", 0f, 5f, Time.deltaTime);
            if (PAnimator.GetBool("StartCover"))
            {
                PAnimator.SetBool("StartCover", false);
            }
        }
    }

    void WaitUncover()
    {
        if (IsInCover || !wasUncovering || IsDead)
        {
            return;
        }

        if (CoverHashTag == currentStateInfoTag(0))
        {
            float normalized = currentAnimationTime(0);

            if (normalized > 0.15f)
            {
                wasUncovering = false;
                processCharRotation = true;

                PCamera.SetFreeRotation(false);
            }
        }
    }

    void LimitCoverMovement()
    {
        if (!IsInCover || wasUncovering)
        {
            return;
        }

        bool onLimit = false;
        Vector3 rPos = PTransform.position + PTransform.right * 0.9f;
        rPos.y += 0.8f;
        Vector3 lPos = PTransform.position + -PTransform.right * 0.9f;
        lPos.y += 0.8f;

        RaycastHit hit;

        if (!Physics.Raycast(rPos, PTransform.forward, out hit, 1))
        {
            onLimit = true;
            PAnimator.SetFloat("HorizontalSpeed", 0, 0.9f, Time.deltaTime);
            PAnimator.SetInteger("CoverSide", 1);

            if (CurrentHorizontalSpeed < -0.05f)
            {
                onLimit = false;
            }
        }

        if (!Physics.Raycast(lPos, PTransform.forward, out hit, 1))
        {
            onLimit = true;
            PAnimator.SetFloat("HorizontalSpeed", 0, 0.9f, Time.deltaTime);
            PAnimator.SetInteger("CoverSide", -1);

            if (CurrentHorizontalSpeed > 0.05f)
            {
                onLimit = false;
            }
        }

        setPlayerPoints();

        if (Physics.Raycast(pMiddle, PTransform.forward, out coverHit, 1.5f))
        {
            float dist = Vector3.Distance(PTransform.position, coverHit.point);

            if (dist > 2.778f)
            {
                Vector3 newMove = new Vector3(0, 0, 1.2f);
                PTransform.Translate(newMove * Time.deltaTime);
            }
        }
        if (!onLimit)
        {
            PAnimator.SetInteger("CoverSide", 0);
        }

        reachCoverLimit = onLimit;
    }

    IEnumerator waitThrowGrenade()
    {
        yield return new WaitForSeconds(0.09f);
        ThrowGrenade();
    }

    private void ThrowGrenade()
    {
        PWController.WhileShooting();
    }

    public Vector3 GetStartingVelocity()
    {
        return startingVelocity;
    }
    private void UpdatePredictionLine()
    {
        PredictionLine.SetVertexCount(180);
        Vector3 start = PCamera.LookAt.position;
        for (int i = 0; i < 180; ++i)
        {
            Vector3 point = GetTrajectoryPoint(PCamera.LookAt.position,
                 startingVelocity,
                 i,
                 1,
                new Vector3(0, -9.8f, 0));
            Vector3 dirToHit = point - start;
            dirToHit.Normalize();
            float distToHit = Vector3.Distance(point, start);
            RaycastHit rh;
            if (Physics.Raycast(start, dirToHit, out rh, distToHit))
            {
                PredictionLine.SetPosition(i, rh.point);
                PredictionLine.SetVertexCount(i + 1);
                break;
            }
            start = point;
            PredictionLine.SetPosition(i, point);
        }
    }

    private Vector3 GetTargetPosition()
    {
        return new Vector3(PCamera.AimTarget.position.x + 1.8f, PCamera.AimTarget.position.y + 1.8f, PCamera.AimTarget.position.z + 1.8f);
    }

    private Vector3 GetTrajectoryPoint(Vector3 startingPosition,
                   Vector3 initialVelocity,
                   float timestep,
                   float lob,
                   Vector3 gravity)
    {
        float physicsTimeStep = Time.fixedDeltaTime;
        Vector3 stepVelocity = initialVelocity * physicsTimeStep;
        Vector3 stepGravity = gravity * physicsTimeStep * physicsTimeStep;
        return startingPosition + timestep * stepVelocity + (timestep * timestep + timestep) * stepGravity / 2f;
    }

    public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition,
                          Vector3 targetPosition,
                          float lob,
                          Vector3 gravity)
    {
        float physicsTimeStep = Time.fixedDeltaTime;
        float stepCeiled = Mathf.Ceil(1f / physicsTimeStep);
        float steps = lob * stepCeiled;
        Vector3 stepGravity = physicsTimeStep * physicsTimeStep * gravity;
        Vector3 targetDisplacement = targetPosition;
        Vector3 startDisplacement = startingPosition;
        Vector3 neededDisplacement = (startDisplacement + (steps * steps + steps) * stepGravity / 2f - targetDisplacement) * -1f;
        Vector3 neededVelocity = neededDisplacement / steps;
        neededVelocity /= physicsTimeStep;
        return neededVelocity;
    }

    void Roll()
    {
        if (isFlying)
        {
            return;
        }

        if (isRolling || IsInCover)
        {
            return;
        }

        int side = 0;
        isRolling = true;
        RollingStarted = isRolling;

        if (CurrentHorizontalSpeed != 0)
        {
            IsAimed = false;
            IsHoldingWeapon = false;

            if (CurrentHorizontalSpeed < -0.1f)
            {
                side = -1;
            }
            else if (CurrentHorizontalSpeed > 0.1f)
            {
                side = 1;
            }
        }

        IsInCover = false;

        PAnimator.SetInteger("RollSide", side);
        PAnimator.SetBool("Roll", isRolling);
    }

    void WaitRoll()
    {
        if (isRolling && currentStateInfoTag(0) == RollHashTag)
        {
            isRolling = false;
            PAnimator.SetBool("Roll", isRolling);
            RollingStarted = false;
        }
        else if (isRolling)
        {
            RollingStarted = true;
        }
    }

    bool isTutorialDone = false;

    public void Jump()
    {
        if (!isFlying && (IsGrounded && !isJumping))
        {
            rb.velocity = new Vector3(rb.velocity.x, m_JumpPower, rb.velocity.z);
            IsGrounded = false;
            PAnimator.SetTrigger("JumpUp");
            isJumping = true;
            Invoke("DisableJumpState", 0.5f);
        }
    }

    void DisableJumpState()
    {
        isJumping = false;
    }


    void StepOver()
    {
        if (isPassingOver)
        {
            return;
        }

        bool dataToJump = CheckOrPassOverObstacle();

        if (!dataToJump)
        {
            return;
        }

        processCharRotation = false;
        PCamera.SetFreeRotation(true);

        isPassingOver = dataToJump;
        PAnimator.SetBool(jumpType, dataToJump);
    }

    bool CheckOrPassOverObstacle()
    {
        if (isPassingOver)
        {
            return false;
        }

        RaycastHit hit;

        float distanceCheck = 1;

        float PlayerHeight = PTransform.lossyScale.y;
        float PlayerHeightHalf = PlayerHeight / 2;
        setPlayerPoints();
        Vector3 top = pTop;
        Vector3 down = pDown;
        Vector3 middle = pMiddle;

        if (Physics.Raycast(down, PTransform.forward, out hit, distanceCheck))
        {
            if (hit.collider == null)
            {
                return false;
            }

            TPSA_JumpObject jumpObject = hit.transform.GetComponent<TPSA_JumpObject>();
            if (jumpObject == null)
            {
                return false;
            }

            string jumpTypeName = Enum.GetName(typeof(TPSA_Jump.Type), jumpObject.JumpType);
            if (jumpTypeName.Length > 1)
            {
                Transform oHit = hit.transform;

                float oHitHalfHeight = oHit.lossyScale.y / 2;

                jumpHeight = PlayerHeightHalf - oHitHalfHeight;
                jumpHeight = PTransform.position.y + jumpHeight;

                jumpType = jumpTypeName;

                RaycastHit upperHit;
                bool middleBlocked = Physics.Raycast(middle, PTransform.forward, out upperHit, distanceCheck);

                if (!middleBlocked && jumpType == "JumpOver")
                {
                    jumpHeight = jumpHeight + 0.8f;
                    PTransform.forward = -hit.normal;
                    return true;
                }

                if (!middleBlocked && jumpType == "StepUp")
                {
                    jumpHeight = jumpHeight + 0.2f;
                    PTransform.forward = -hit.normal;
                    return true;
                }

                bool topBlocked = Physics.Raycast(top, PTransform.forward, out upperHit, distanceCheck);
                if (!topBlocked && middleBlocked && jumpType == "JumpWall")
                {
                    PTransform.forward = -hit.normal;
                    return true;
                }
            }
        }
        return false;
    }

    void WaitStepOver()
    {
        if (currentStateInfoTag(0) == JumpHashTag)
        {
            ApplyJumpHeight();

            if (!startedJump)
            {
                if (jumpType == "StepUp")
                {
                    float normalized = currentAnimationTime(0);

                    if (normalized > 0)
                    {
                        startedJump = true;
                    }
                }
                else
                {
                    startedJump = true;
                }
            }

            isPassingOver = true;
            PAnimator.SetBool(jumpType, false);
            StepOverEnd();
        }
    }

    void ApplyJumpHeight()
    {
        float normalized = currentAnimationTime(0);

        if (normalized > 0 && normalized < 0.1f)
        {
            Vector3 newPosition = new Vector3(PTransform.position.x, jumpHeight, PTransform.position.z);
            PTransform.position = Vector3.Lerp(PTransform.position, newPosition, 0.09f);
        }
    }

    void StepOverEnd()
    {
        if (currentStateInfoTag(0) == JumpHashTag)
        {
            float normalized = currentAnimationTime(0);

            if (normalized > 0 && normalized < 0.3f)
            {
                PCollider.height = 0.15f;
            }

            if (normalized > 0.6f)
            {
                if (isPassingOver)
                {
                    isPassingOver = false;
                }

                PCollider.height = oldColliderHeight;

                processCharRotation = true;
                PCamera.SetFreeRotation(false);
            }
        }
    }

    public void SetPickObject(TPSA_PickObject obj)
    {
        if (isPickingObject)
        {
            return;
        }

        if (obj != null)
        {
            objectToPickup = obj;
        }
    }

    void PickObject()
    {
        if (!CanPickup)
        {
            return;
        }

        string posName = "Down";

        if (objectToPickup != null)
        {
            posName = Enum.GetName(typeof(TPSA_PickPosition.Position), objectToPickup.PickPosition);

            if (!PAnimator.GetBool("Pick" + posName))
            {
                PAnimator.SetBool("Pick" + posName, true);
            }
        }
    }

    void WaitPickObject()
    {
        if (currentStateInfoTag(0) == PickObjectHashTag)
        {
            isPickingObject = true;

            PAnimator.SetBool("PickDown", false);
            PAnimator.SetBool("PickMiddle", false);
            PAnimator.SetBool("PickUp", false);

            PickUpEnd();
        }
        else if (isPickingObject)
        {
            isPickingObject = false;
        }
    }

    void PickUpEnd()
    {
        if (currentStateInfoTag(0) == PickObjectHashTag)
        {
            float normalized = currentAnimationTime(0);

            if (normalized > 0.42f)
            {
                if (objectToPickup != null && objectToPickup.type == TPSA_Object.Type.Weapon)
                {
                    PWController.DeactivateAllWeapons();
                    PWController.PickUpWeapon(objectToPickup.WeaponId);
                    Destroy(objectToPickup.gameObject);
                }
                else if (objectToPickup != null)
                {
                    if (objectToPickup.type == TPSA_Object.Type.BulletBox)
                    {
                        PWController.PickBulletBox(objectToPickup.Quantity, objectToPickup.BulletType);
                    }

                    Destroy(objectToPickup.gameObject);
                }

                CanPickup = false;
                objectToPickup = null;
            }
        }
    }

    void Heal()
    {
        if (Bandages <= 0 || Health == MaxHealth)
        {
            return;
        }

        if (wasHealing)
        {
            return;
        }

        wasHealing = true;
        IsHealing = true;
    }

    void WaitHeal()
    {
        if (currentStateInfoTag(2) == HealHashTag)
        {
            IsHealing = false;

            float normalized = currentAnimationTime(2);

            if (normalized > 0.53f)
            {
                if (wasHealing)
                {
                    UseBandage();
                }

                wasHealing = false;
            }
            else
            {
                wasHealing = true;
            }
        }
    }

    void UseBandage()
    {
        if (Bandages > 0)
        {
            Bandages--;
            Health += (MaxHealth / 2);

            if (Health > MaxHealth)
            {
                Health = MaxHealth;
            }
        }
    }

    void WeaponCheck()
    {
        if (!canInteract() || currentStateInfoTag(0) == RollHashTag)
        {
            PAnimator.SetInteger("Weapon", 0);
        }
        else
        {
            if (PAnimator.GetInteger("Weapon") != WeaponId)
            {
                PAnimator.SetInteger("Weapon", WeaponId);
            }
        }

        if (WeaponId > 0 && currentStateInfoTag(1) != NoWeaponHashTag && !isPickingObject && !isPassingOver && !wasFalling && IsGrounded && !wasHealing && currentStateInfoTag(2) != HealHashTag && !RollingStarted && currentStateInfoTag(0) != RollHashTag)
        {
            if (PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.LeftHandIK != null)
            {
                IsHoldingWeapon = true;
            }
            else
            {
                IsHoldingWeapon = false;
            }
        }
        else
        {
            IsHoldingWeapon = false;
        }

        if (PAnimator.GetBool("CantAim") != PWController.ReachMinimumDistance)
        {
            PAnimator.SetBool("CantAim", PWController.ReachMinimumDistance);
        }
    }

    bool canInteract()
    {
        if (IsDead)
        {
            return false;
        }

        if (isPickingObject || isPassingOver || wasFalling || wasHealing || IsHealing)
        {
            return false;
        }

        if (currentStateInfoTag(0) == PickObjectHashTag || currentStateInfoTag(2) == HealHashTag)
        {
            return false;
        }

        return true;
    }

    int currentStateInfoTag(int layer)
    {
        return PAnimator.GetCurrentAnimatorStateInfo(layer).tagHash;
    }

    float currentAnimationTime(int layer)
    {
        return PAnimator.GetCurrentAnimatorStateInfo(layer).normalizedTime;
    }

    public void HitEnemyWithMelee(GameObject gm, RaycastHit hit)
    {
        if (IsAttacking || (currentStateInfoTag(0) == AttackHashTag && !PAnimator.IsInTransition(0)))
        {
            PWController.MeleeAttack(gm, hit);
        }
    }
    public void ReceiveDamage(TPSA_Damage dmg)
    {
        if (IsDead)
        {
            return;
        }

        if (currentStateInfoTag(0) == HitHashTag)
        {
            return;
        }

        if (Health > 0)
        {
            Health -= dmg.Damage;

            Vector3 hitDirection = -dmg.ray.direction;
            hitDirection = PTransform.InverseTransformDirection(hitDirection);
            hitDirection += (UnityEngine.Random.insideUnitSphere * 0.2f);
            hitDirection.y = 0;
            hitDirection = hitDirection.normalized;
            float horizontal = hitDirection.z;
            int side = 1;

            if (horizontal > 0)
            {
                side = 1;
            }

            if (horizontal < 0)
            {
                side = -1;
            }

            if (!PAnimator.GetBool("GetHit") && currentStateInfoTag(0) != HitHashTag)
            {
                PAnimator.SetInteger("HitSide", side);
                PAnimator.SetBool("GetHit", true);
            }

            if (Health <= 0)
            {
                Die();
            }
        }
        else
        {
            Die();
        }
    }

    void WaitHit()
    {
        if (currentStateInfoTag(0) == HitHashTag)
        {
            IsHoldingGrenade = false;
            IsAimed = false;
            wasHealing = false;
            wasUncovering = false;
            IsAttacking = false;
            IsInCover = false;
            processCharRotation = true;
            PCamera.SetFreeRotation(false);
            PAnimator.SetBool("Grenade", false);
            PAnimator.SetBool("StartCover", false);
            PAnimator.SetBool("InCover", false);
            PAnimator.SetBool("GetHit", false);
        }
    }

    void Die()
    {
        if (IsDead == false)
        {
            IsDead = true;

            GameObject ragdoll = Instantiate(RagDoll, PTransform.position, PTransform.rotation);

            Transform[] ragdollBones = ragdoll.GetComponentsInChildren<Transform>();
            Transform[] playerBones = PTransform.GetComponentsInChildren<Transform>();

            for (int i = 0; i < ragdollBones.Length; i++)
            {
                for (int j = 0; j < playerBones.Length; j++)
                {
                    if (playerBones[j].name.CompareTo(ragdollBones[i].name) == 0)
                    {
                        ragdollBones[i].position = playerBones[j].position;
                        ragdollBones[i].rotation = playerBones[j].rotation;
                        break;
                    }
                }
            }

            if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL || MConstants.CurrentGameMode == MConstants.GAME_MODES.FREE || MConstants.CurrentGameMode == MConstants.GAME_MODES.SURVIVAL)
            {
                MConstants.isPlayerWin = false;
                HudMenuManager.instance.GameOver();
            }
            else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD)
            {
                HudMenuManager.instance.OpenWorldGameOver();
                Debug.Log("Player is Dead");
            }

            PTransform.gameObject.SetActive(false);
        }
    }
}
