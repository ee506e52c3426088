/*
 * Tests for the third-person player controller and its UI. Each test starts the open world, or a
 * level when level-specific behaviour is checked. It then gives input through key presses, input
 * axes or PlayerUIController calls, and runs the game for a while. It reads the resulting animator
 * state, rigidbody, health, camera and GUI. Tag returns the tag hash of the current animator state
 * on a layer, which tests compare with Animator.StringToHash of the expected tag.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static int Tag(int layer) => Game.Player.PAnimator.GetCurrentAnimatorStateInfo(layer).tagHash;

    [Fact]
    public void TheAimButtonTogglesAimAndFire2HoldsIt()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        // Alpha2 selects a weapon; aiming is not turned on by the selection alone.
        Game.Press(KeyCode.Alpha2);
        Assert.False(Game.Player.PAnimator.GetBool("Aim"));
        Input.SetAxis("Fire2", 1);
        Game.Run(0.1f);
        Assert.True(Game.Player.PAnimator.GetBool("Aim"));
        Input.SetAxis("Fire2", 0);
        Game.Run(0.1f);
        // Fire2 aims only while its axis is held.
        Assert.False(Game.Player.PAnimator.GetBool("Aim"));

        PlayerUIController.Instance.SetAimMode();
        Game.Run(0.1f);
        Assert.True(Game.Player.PAnimator.GetBool("Aim"));
        PlayerUIController.Instance.SetAimMode();
        Game.Run(0.1f);
        // SetAimMode toggles aiming on and off, independently of Fire2.
        Assert.False(Game.Player.PAnimator.GetBool("Aim"));
    }

    [Fact]
    public void CrouchingAndJumpingNeedTheGround()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        Game.Press(KeyCode.Alpha2);
        PlayerUIController.Instance.SetAimMode();
        PlayerUIController.Instance.ToggleCrouch();
        Game.Run(0.1f);
        // Crouching works on the ground while aiming.
        Assert.True(Game.Player.IsCrouched);
        PlayerUIController.Instance.ToggleCrouch();

        Game.Press(KeyCode.Space);
        Game.Run(0.2f);
        Assert.True(Game.Player.transform.position.y > 1);
        Assert.False(Game.Player.IsGrounded);
        PlayerUIController.Instance.ToggleCrouch();
        // In the air, the crouch toggle leaves the player standing.
        Assert.False(Game.Player.IsCrouched);
        float rising = Game.Player.rb.velocity.y;
        Game.Press(KeyCode.Space);
        // A second Space in mid-air does not add upward speed.
        Assert.True(Game.Player.rb.velocity.y < rising);

        Game.Run(3);
        Assert.True(Game.Player.IsGrounded);
        // The player lands within three seconds and ends just above y = 0.
        Assert.True(Game.Player.transform.position.y < 0.05f);
    }

    [Fact]
    public void ERollsWhenNothingIsToBePicked()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        Game.Press(KeyCode.E);
        Game.Run(0.1f);
        Assert.Equal(Animator.StringToHash("Roll"), Tag(0));
    }

    [Fact]
    public void XTakesCoverFacingAWallAndSLeavesIt()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        Game.Press(KeyCode.X);
        Assert.False(Game.Player.IsInCover);

        Game.Walk("CoverSpot");
        Game.Press(KeyCode.X);
        Assert.True(Game.Player.IsInCover);
        Game.Run(0.5f);
        Assert.Equal(Animator.StringToHash("Cover"), Tag(0));
        Game.Press(KeyCode.S);
        Assert.False(Game.Player.IsInCover);
        Assert.False(Game.Player.PAnimator.GetBool("InCover"));
    }

    [Fact]
    public void HealingUsesABandageOnceTheHealStatePassesHalfway()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var player = Game.Player;
        Game.Press(KeyCode.G);
        Game.Run(1);
        // At full health, G uses no bandage, and the starting count of 2 is kept.
        Assert.Equal(2, player.Bandages);

        player.Health = 40;
        Game.Press(KeyCode.G);
        Game.Run(0.5f);
        Assert.Equal(Animator.StringToHash("Heal"), Tag(2));
        // The health is applied only after the heal state is halfway through, so at 0.5 s the
        // value is still 40.
        Assert.Equal(40, player.Health);
        Game.Run(1.5f);
        Assert.Equal(90, player.Health);
        // One bandage adds 50 health: 40 becomes 90.
        Assert.Equal(1, player.Bandages);

        Game.Press(KeyCode.G);
        Game.Run(2);
        // The second bandage is capped at 100 health, leaving 0 bandages.
        Assert.Equal(100, player.Health);
        Assert.Equal(0, player.Bandages);

        player.Health = 40;
        Game.Press(KeyCode.G);
        Game.Run(2);
        // With no bandages left, G does not heal.
        Assert.Equal(40, player.Health);
    }

    [Fact]
    public void TheFlyButtonFliesAndHidesTheGroundButtons()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var ui = PlayerUIController.Instance;
        ui.ToggleFlyMode();
        Game.Run(0.5f);
        Assert.False(Game.Player.rb.useGravity);
        Assert.True(Game.Player.transform.position.y > 1);
        // Fly mode turns gravity off and lifts the player, and it hides the jump, run and crouch
        // buttons.
        Assert.False(ui.Jump.activeSelf || ui.Run.activeSelf || ui.Crouch.activeSelf);
        ui.ToggleFlyMode();
        Assert.True(Game.Player.rb.useGravity);
        Assert.True(ui.Jump.activeSelf && ui.Run.activeSelf && ui.Crouch.activeSelf);
    }

    [Fact]
    public void TheSniperScopeZoomsWithTheSlider()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var ui = PlayerUIController.Instance;
        Game.Weapons.SelectWeaponByIndex(4);
        Game.Run(0.1f);
        // Weapon index 4 shows the zoom button.
        Assert.True(ui.ZoomButton.activeSelf);

        ui.ToggleScope();
        Assert.True(ui.scope.activeSelf);
        ui.mainSlider.value = 0.5f;
        Game.Run(0.1f);
        // With the scope on, a slider value of 0.5 gives a field of view of 15.
        Assert.Equal(15, Game.Player.PCamera.CameraObject.fieldOfView, 3);

        Game.Press(KeyCode.Alpha1);
        Game.Run(0.1f);
        Assert.False(ui.ZoomButton.activeSelf);
        // Switching weapons hides the zoom button and restores a field of view of 60.
        Assert.Equal(60, Game.Player.PCamera.CameraObject.fieldOfView, 3);
    }

    /// <summary>
    /// The ray of the damage is a fixed forward ray from the origin.
    /// </summary>
    static TPSA_Damage Hit(float damage) => new TPSA_Damage { Damage = damage, ray = new Ray(Vector3.zero, Vector3.forward) };

    [Fact]
    public void DamagePlaysTheHitAndIgnoresBlowsDuringIt()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var player = Game.Player;
        player.ReceiveDamage(Hit(30));
        Assert.Equal(70, player.Health);
        Game.Run(0.1f);
        Assert.Equal(Animator.StringToHash("Hit"), Tag(0));
        player.ReceiveDamage(Hit(30));
        // While the hit animation plays, further damage is ignored, so health stays at 70.
        Assert.Equal(70, player.Health);
    }

    [Fact]
    public void DyingInALevelLeavesARagdollAndLosesTheLevel()
    {
        Game.Start(MConstants.GAME_MODES.LEVEL, 2);
        var player = Game.Player;
        player.transform.position = new Vector3(2, 0, 3);
        player.Health = 10;
        // The damage is sent by message, so it reaches the handler without calling ReceiveDamage
        // directly.
        player.gameObject.SendMessageUpwards("ReceiveDamage", Hit(30), SendMessageOptions.DontRequireReceiver);
        var ragdoll = GameObject.Find("PlayerRagdoll(Clone)");
        // The ragdoll copies the player's pose: its child 1 is placed where the player's child 1
        // is.
        Assert.Equal(player.transform.GetChild(1).position, ragdoll.transform.GetChild(1).position);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(MConstants.isGameOver);
        Game.Run(1.1f);
        // The game-over menu opens about a second after the death.
        Assert.True(HudMenuManager.instance.gameOverMenu.activeSelf);
        Assert.Equal("YOU DIED", HudMenuManager.instance.LevelfailText.text);

        Game.Start(MConstants.GAME_MODES.SURVIVAL);
        Game.Player.Health = 10;
        Game.Player.ReceiveDamage(Hit(30));
        // Survival mode ends the game on death as well.
        Assert.True(MConstants.isGameOver);
    }

    [Fact]
    public void TheGuiShowsAmmoHealthAndTheCrosshairForWhatIsAimedAt()
    {
        Game.Start(MConstants.GAME_MODES.OPENWORLD);
        var gui = Object.FindObjectOfType<TPSA_PlayerGUI>();
        Assert.False(gui.Bullets.enabled);
        Game.Press(KeyCode.Alpha2);
        Assert.True(gui.Bullets.enabled);
        // The ammo text is enabled only while a weapon is selected. Here it shows 21 for the
        // Alpha2 weapon, and the weapon's crosshair is drawn first.
        Assert.Equal("21", gui.Bullets.text);
        Assert.Same(Game.Weapons.Crosshair, GUI.drawn[0].image);

        Game.Player.Health = 30;
        Game.Weapons.CurrentSelectedWeapon.WeaponGUI = null;
        Game.Player.transform.position = new Vector3(34, 0, 10);
        Game.Run(0.1f);
        var ring = GameObject.Find("HealthRing").GetComponent<UnityEngine.UI.Image>();
        // The health ring fills in proportion to health: 30 health gives 0.3.
        Assert.Equal(0.3f, ring.fillAmount, 3);
        // With WeaponGUI set to null, the ammo text is hidden.
        Assert.False(gui.Bullets.enabled);
        // At (34, 0, 10), the detected crosshair is drawn in place of the plain one.
        Assert.Same(Game.Weapons.DetectedCrosshair, GUI.drawn[0].image);
    }
}
