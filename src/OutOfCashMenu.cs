/*
 * When shown, fills in the player's gold and the shortfall for the item being bought: a vehicle if
 * isCarBuy is set, otherwise an environment.
 */
using UnityEngine;
using UnityEngine.UI;
public class OutOfCashMenu : MonoBehaviour {
    public Text totalCoins;
    public Text requiredCoins;
    private PlayerDataSerializeable playerData;
    public static bool isCarBuy;
    private void OnEnable()
    {
        
        playerData = PlayerDataController.Instance.playerData;


        
            
        
        if(isCarBuy)
        {
            // The selection index is 1-based: vehicle 2 reads CarsList[1]. Example: a price of 500
            // with 320 gold shows 180.
            requiredCoins.text = (playerData.CarsList[playerData.CurrentSelectedVehicle - 1].UnlockPrice - playerData.PlayerGold) + "";
        }
        else
        {
            requiredCoins.text = (playerData.envioronmentList[playerData.CurrentEnvironment-1].UnlockPrice - playerData.PlayerGold) + "";
        }
        

        totalCoins.text = playerData.PlayerGold + "";
    }
}
