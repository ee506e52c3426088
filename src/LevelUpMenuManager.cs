/*
 * Shows the coin reward and the next rank when enabled. giveReward adds the reward to the gold,
 * raises the rank by one and saves the shared player data.
 */
using UnityEngine;
using UnityEngine.UI;
public class LevelUpMenuManager : MonoBehaviour {
    PlayerDataSerializeable playerData;
    public Text requiredCoins;
    public Text rankText;
    public int Reward = 50;
    void OnEnable() {
        playerData = PlayerDataController.Instance.playerData;
        requiredCoins.text = Reward.ToString();
        rankText.text = (playerData.Rank + 1).ToString();
    }

    public void giveReward() {
        playerData.PlayerGold += Reward;
        playerData.Rank++;
        PlayerDataController.Instance.Save();
    }
}
