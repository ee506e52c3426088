/*
 * Refreshes the HUD every frame from PController: the ammo count and weapon icon of the selected
 * weapon, and a radial health ring. Start sets the ring up once as a radial image filled from the
 * bottom. After that, Update sets its fill and colour from the health ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class TPSA_PlayerGUI : MonoBehaviour
{
	public TPSA_PlayerController PController;
	public Text Bullets;
	public RawImage Weapon;

    [SerializeField] private Image CircleImage;
    [SerializeField] private Color start;
    [SerializeField] private Color end;

    // Use this for initialization
    private void Start()
	{
        CircleImage.type = Image.Type.Filled;
        CircleImage.fillMethod = Image.FillMethod.Radial360;
        CircleImage.fillOrigin = (int)Image.Origin360.Bottom;
	}
	
	// Update is called once per frame
	private void Update()
	{
		if(PController == null)
			return;

        if (PController.PWController.CurrentSelectedWeapon != null)
        {
        	var PW = PController.PWController;
            // The total counts loaded rounds plus spare boxes as full magazines. For example, 3
            // left with 2 boxes of 7 shows 3 + 14 = 17.
            Bullets.text = (PW.CurrentSelectedWeapon.BulletsLeft + PW.CurrentSelectedWeapon.BulletBoxCount * PW.CurrentSelectedWeapon.MaxBullets).ToString();
            
            // Weapons with bullet type None hide the ammo count.
            if(PW.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None)
            	Bullets.enabled = false;
            else
				Bullets.enabled = true;
			
            if(PW.CurrentSelectedWeapon.WeaponGUI != null)
            {
				Weapon.enabled = true;
            	Weapon.texture = PW.CurrentSelectedWeapon.WeaponGUI;
            }
            else
            {
            	// With no GUI texture, both the icon and the ammo text are hidden, which overrides
            	// the bullet-type choice above.
            	Bullets.enabled = false;
            	Weapon.enabled = false;
            }
        }
        else
        {
            Weapon.texture = null;
			Weapon.enabled = false;
			Bullets.enabled = false;
        }

        // Health 25 of 100 gives 0.25: a quarter-filled ring whose colour is a quarter of the way
        // from start to end.
        float amount = PController.Health / PController.MaxHealth;
        CircleImage.fillAmount = amount;
        CircleImage.color = Color.Lerp(start, end, amount);
	}
}
