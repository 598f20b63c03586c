/*
 * One display slot shared by four kinds of offer: an item with stat boosts, a card with team and
 * school, a money bonus and an experience bonus. Each setter writes the name, cost, icon and
 * boostTexts rows and blanks the rows it does not use, so a slot can switch kinds without leftover
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayingItem : MonoBehaviour
{
   public IconLibrary iconLibrary;
   public Text nameText;
   public Text costText;
   public Image icon;
   public Text[] boostTexts;
   public Image teamIcon;
   public Image schoolIcon;

   [Header("Icons")]
   public Sprite moneyIcon;
   public Sprite expIcon;

   private void Start() {
      SetItemInfo(null);
   }

   public void SetItemInfo(ItemData item) {
      // Team and school icons are hidden first because only cards show them.
      teamIcon.enabled = false;
      schoolIcon.enabled = false;

      if (item == null) {
         nameText.text = "";
         costText.text = "";
         icon.enabled = false;
         for (int i = 0; i < boostTexts.Length; i++) {
            boostTexts[i].text = "";
         }
      } else {
         nameText.text = item.itemName;
         costText.text = "";
         icon.sprite = item.icon;
         // Reset to white because the money and experience setters tint the icon.
         icon.color = Color.white;
         icon.enabled = true;
         // Only positive boosts are shown, packed into consecutive rows: damage 10 and shield 5
         // fill rows 0 and 1. boostTexts needs a row for each positive field.
         int boostIndex = 0;

         if (item.health > 0) {
            boostTexts[boostIndex].text = "Health: " + item.health;
            boostIndex++;
         }
         if (item.mana > 0) {
            boostTexts[boostIndex].text = "Start mana: " + item.mana;
            boostIndex++;
         }
         if (item.damage > 0) {
            boostTexts[boostIndex].text = "Damage: " + item.damage;
            boostIndex++;
         }
         if (item.magic > 0) {
            // Magic and attack speed are labelled as percentages.
            boostTexts[boostIndex].text = "Magic %: " + item.magic;
            boostIndex++;
         }
         if (item.defense > 0) {
            boostTexts[boostIndex].text = "Defense: " + item.defense;
            boostIndex++;
         }
         if (item.shield > 0) {
            boostTexts[boostIndex].text = "Shield: " + item.shield;
            boostIndex++;
         }
         if (item.atkSpeed > 0) {
            boostTexts[boostIndex].text = "Attack Speed %: " + item.atkSpeed;
            boostIndex++;
         }

         for (int i = boostIndex; i < boostTexts.Length; i++) {
            boostTexts[i].text = "";
         }

      }
   }

   /// <summary>
   /// Cards use rows 0 and 1 for the team and school names, so at least two rows are needed.
   /// </summary>
   public void SetCardInfo(CardData card) {
      nameText.text = card.cardName;
      costText.text = card.cost.ToString();
      icon.sprite = card.icon;
      icon.color = Color.white;
      icon.enabled = true;
      boostTexts[0].text = card.team.ToString();
      boostTexts[1].text = card.school.ToString();
      teamIcon.sprite = iconLibrary.GetTeam(card.team);
      schoolIcon.sprite = iconLibrary.GetSchool(card.school);
      
      teamIcon.enabled = true; 
      schoolIcon.enabled = true;
      for (int i = 2; i < boostTexts.Length; i++) {
         boostTexts[i].text = "";
      }
   }

   public void SetMoneyInfo(int amount) {
      nameText.text = "Money bonus";
      costText.text = "";
      icon.sprite = moneyIcon;
      // A gold tint for money; the experience setter uses blue.
      icon.color = new Color32(255, 220, 63, 255);
      icon.enabled = true;
      boostTexts[0].text = "Money: " + amount.ToString();
      for (int i = 1; i < boostTexts.Length; i++) {
         boostTexts[i].text = "";
      }
      teamIcon.enabled = false;
      schoolIcon.enabled = false;
   }

   public void SetExpInfo(int amount) {
      nameText.text = "Level bonus";
      costText.text = "";
      icon.sprite = expIcon;
      icon.color = new Color32(14, 170, 209, 255);
      icon.enabled = true;
      boostTexts[0].text = "Exp: " + amount.ToString();
      for (int i = 1; i < boostTexts.Length; i++) {
         boostTexts[i].text = "";
      }
      teamIcon.enabled = false;
      schoolIcon.enabled = false;
   }
}
