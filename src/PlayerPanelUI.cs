/*
 * Detail panel for one player. ShowPlayer destroys the icons made on the last call, then clones
 * templates for every filled deck and hand slot and every inventory item. It also fills health,
 * money, experience, the streak display and the AI preference icons. Every clone is recorded in
 * children so the next call can remove it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPanelUI : MonoBehaviour
{
   public GameObject panel;
   public SynergyUI synergyUI;
   public IconLibrary iconLibrary;

   [Header("Stats")]
   public Text playerName;
   public Text health;
   public Text money;
   public Text exp;

   [Header("Lists")]
   public Transform deckParent;
   public Transform handParent;
   public Transform characterTemplate;
   public Transform itemParent;
   public Transform itemTemplate;

   [Header("Win streak")]
   public Sprite winStreakIcon;
   public Sprite loseStreakIcon;
   public Image winStreakImage;
   public Text winStreakCount;

   [Header("Preferences")]
   public Text personality;
   public Image goodTeam, badTeam, goodSchool, badSchool;

   /// <summary>
   /// Every clone made by ShowPlayer; these are destroyed and the list cleared at the start of the
   /// next call, so icons do not pile up between clicks.
   /// </summary>
   private List<Transform> children = new List<Transform>();

   void Start() {
      // The panel stays hidden until a player row is clicked.
      panel.SetActive(false);
   }

   public void ClickPlayer(Player player) {
      ShowPlayer(player);
   }

   public void ShowPlayer(Player player) {
      panel.SetActive(true);
      for (int i = 0; i < children.Count; i++) {
         Destroy(children[i].gameObject);
      }
      children.Clear();

      synergyUI.UpdateSynergy(player.deck, false);
      playerName.text = player.playerName;
      health.text = "HP: " + player.health.ToString();
      money.text = "Money: " + player.money.ToString();
      // Level is shown in parentheses, for example "Exp: 4 / (3)".
      exp.text = "Exp: " + player.exp.ToString() + " / (" + player.level + ")";

      for (int i = 0; i < player.deck.Count; i++) {
         if (player.deck.cards[i] == null) {
            // An empty deck slot is passed over.
            continue;
         }

         Transform newCard = Instantiate(characterTemplate, deckParent);
         // GetComponentsInChildren includes the root's own Image first, so the template needs at
         // least two Images: the first takes the card icon and the second the level stars.
         var spriteChildren = newCard.GetComponentsInChildren<Image>();
         spriteChildren[0].sprite = player.deck.cards[i].data.icon;
         spriteChildren[1].sprite = iconLibrary.GetLevelSprite(player.deck.cards[i].level);
         newCard.gameObject.SetActive(true);
         children.Add(newCard);
      }

      for (int i = 0; i < player.hand.Count; i++) {
         if (player.hand.cards[i] == null) {
            // As with the deck, an empty hand slot is passed over.
            continue;
         }

         Transform newHandCard = Instantiate(characterTemplate, handParent);
         newHandCard.GetComponent<Image>().sprite = player.hand.cards[i].data.icon;
         var spriteChildren = newHandCard.GetComponentsInChildren<Image>();
         spriteChildren[0].sprite = player.hand.cards[i].data.icon;
         spriteChildren[1].sprite = iconLibrary.GetLevelSprite(player.hand.cards[i].level);
         newHandCard.gameObject.SetActive(true);
         children.Add(newHandCard);
      }

      // Items use itemTemplate and set only its root Image.
      for (int i = 0; i < player.inventory.Count; i++) {
         Transform newItem = Instantiate(itemTemplate, itemParent);
         newItem.GetComponent<Image>().sprite = player.inventory.cards[i].data.icon;
         newItem.gameObject.SetActive(true);
         children.Add(newItem);
      }

      // A positive winStreak is a win streak and a negative one a loss streak, shown by its
      // absolute value.
      if (player.winStreak == 0) {
         winStreakImage.enabled = false;
         winStreakCount.text = "";
      } else if (player.winStreak > 0) {
         winStreakImage.sprite = winStreakIcon;
         winStreakImage.enabled = true;
         winStreakCount.text = player.winStreak.ToString();
      } else {
         winStreakImage.sprite = loseStreakIcon;
         winStreakImage.enabled = true;
         winStreakCount.text = Mathf.Abs(player.winStreak).ToString();
      }

      // The human seat gets a blank personality and hidden preference icons, though the sprites
      // are still assigned.
      personality.text = player.ID == PlayerController.PLAYER_ID ? "" : player.personality.ToString();
      goodTeam.sprite = iconLibrary.GetTeam(player.goodTeam);
      badTeam.sprite = iconLibrary.GetTeam(player.badTeam);
      goodSchool.sprite = iconLibrary.GetSchool(player.goodSchool);
      badSchool.sprite = iconLibrary.GetSchool(player.badSchool);

      goodTeam.enabled = badTeam.enabled = goodSchool.enabled = badSchool.enabled = player.ID != PlayerController.PLAYER_ID;
   }

   public void HidePlayer() {
      // Only hides the panel; the clones stay until the next ShowPlayer.
      panel.SetActive(false);
   }
}
