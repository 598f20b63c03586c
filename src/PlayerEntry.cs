/*
 * Fills one row of the player list from a Player and its synergy list. Dead players are greyed,
 * the human is yellow and all others white. A click on the row sends the stored player to the
 * detail panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerEntry : MonoBehaviour {
   public IconLibrary iconLibrary;
   public PlayerPanelUI panelUI;
   public Image background;
   public Image icon;
   public Text nameText;
   public Text healthText;
   public Text levelText;
   public Image winStreakFire;
   public Image mostSynergyIcon;
   public Image nextMostSynergyIcon;

   /// <summary>
   /// Kept so Clicked can pass this row's player to the panel.
   /// </summary>
   private Player player;

   public void SetInfo(Player player, List<Synergy> synergies) {
      this.player = player;
      this.background.color = !player.IsAlive() ? Color.grey :
         player.ID == PlayerController.PLAYER_ID ? Color.yellow :
         Color.white;
      this.nameText.text = player.playerName;
      this.healthText.text = player.health.ToString();
      this.levelText.text = "Level: " + player.level.ToString();
      // The fire icon appears from a streak of 3.
      this.winStreakFire.enabled = player.winStreak >= 3;

      // The main icon skips a TEACHER school entry at index 0. It is hidden when no entry remains
      // or its colorIndex is -1, and it uses the team sprite when a team is set, else the school
      // sprite.
      int index = synergies.Count > 0 && synergies[0].school != School.TEACHER ? 0 : 1;
      mostSynergyIcon.enabled = synergies.Count > index && synergies[index].colorIndex != -1;
      if (synergies.Count > index) {
         if (synergies[index].team != Team.NONE) {
            mostSynergyIcon.sprite = iconLibrary.GetTeam(synergies[index].team);
         } else {
            mostSynergyIcon.sprite = iconLibrary.GetSchool(synergies[index].school);
         }
      }
      index++;
      // The second icon starts after the first and skips one TEACHER entry the same way; for
      // example, [TEACHER, A, B] shows A, then B.
      index = synergies.Count > index && synergies[index].school != School.TEACHER ? index : index + 1;
      nextMostSynergyIcon.enabled = synergies.Count > index && synergies[index].colorIndex != -1;
      if (synergies.Count > index) {
         if (synergies[index].team != Team.NONE) {
            nextMostSynergyIcon.sprite = iconLibrary.GetTeam(synergies[index].team);
         } else {
            nextMostSynergyIcon.sprite = iconLibrary.GetSchool(synergies[index].school);
         }
      }
   }

   public void Clicked() {
      panelUI.ClickPlayer(player);
   }
}
