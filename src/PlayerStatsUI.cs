/*
 * Writes a player's health, money, level and experience into four text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsUI : MonoBehaviour
{

   [Header("UI")]
   public Text healthText;
   public Text moneyText;
   public Text expText;   
   public Text levelText;

   public void UpdateUI(Player player) {
      healthText.text = player.health.ToString();
      moneyText.text = player.money.ToString();
      levelText.text = "Level:  " + player.level.ToString();

      // A nextExp of 999 shows as MAX, so exp 3 reads "Exp:  3/MAX".
      if (player.nextExp == 999) {
         expText.text = string.Format("Exp:  {0}/MAX", player.exp.ToString());
      } else {
         expText.text = string.Format("Exp:  {0}/{1}", player.exp.ToString(), player.nextExp.ToString());
      }
   }
}
