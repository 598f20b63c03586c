/*
 * Shows a Card's stats at its level with a Boost added, or blanks every field when the card is
 * null. Start uses the null form, so an unset card starts empty. The description methods read the
 * CardData and magic value kept from the last non-null SetCard.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayingCard : MonoBehaviour {
   public Image background;
   public Text cost;
   public Image stars;
   public Text cardName;
   public Image image;
   public Image team;
   public Image school;
   public Text health;
   public Text mana;
   public Text damage;
   public Text atkSpeed;
   public Image spellIcon;
   public Text magic;
   public Text defense;
   public Text shield;
   public IconLibrary iconLibrary;
   public SynergyLibrary synergyLibrary;

   [Header("Spell descriptions")]
   public GameObject spellDescObj;
   public Text spellDescText;
   
   /// <summary>
   /// Null after a blank SetCard; the Show methods read it, so they need a card set first.
   /// </summary>
   private CardData data;
   private float speedValue;
   private int magicValue;

   /// <summary>
   /// Dark text for normal stats, red for stats cut by pierce.
   /// </summary>
   private Color normalColor = new Color(0.2f, 0.2f, 0.2f);
   private Color debuffColor = new Color(.6f, 0f, 0f);

   void Start() {
      SetCard(null, null);
   }
   
   /// <summary>
   /// boost must be non-null whenever card is.
   /// </summary>
   public void SetCard(Card card, Boost boost, int armorPierce = 0, int shieldPierce = 0) {
      if (card == null) {
         this.data = null;
         cost.text = "";
         background.color = Color.grey;
         stars.enabled = false;
         cardName.text = "";
         image.enabled = false;
         team.enabled = false;
         school.enabled = false;
         health.text = "";
         mana.text = "";
         damage.text = "";
         atkSpeed.text = "";
         spellIcon.enabled = false;
         magic.text = "";
         defense.text = "";
         shield.text = "";
         spellDescObj.SetActive(false);
      } else {
         // Card levels start at 1 while stat arrays start at 0, so level 2 reads element 1.
         var level = card.level - 1;
         this.data = card.data;
         cost.text = card.data.cost.ToString();
         background.color = iconLibrary.GetLevelColor(card.level);
         stars.sprite = iconLibrary.GetLevelSprite(card.level);
         stars.enabled = true;
         cardName.text = card.data.cardName;
         image.sprite = card.data.icon;
         image.enabled = true;
         team.sprite = iconLibrary.GetTeam(card.data.team);
         team.enabled = card.data.team != Team.NONE;
         school.sprite = iconLibrary.GetSchool(card.data.school);
         school.enabled = card.data.school != School.NONE;
         // Health is round((base + flat) * (1 + percent / 100)): base 500, +100 and 20 percent
         // give 720.
         health.text = (Mathf.RoundToInt((card.data.health[level] + boost.health) 
            * (1f + boost.healthPercent / 100f))).ToString() + " HP";
         mana.text = (card.data.startMana + boost.mana).ToString() + "/" + card.data.maxMana.ToString() + " Mana";
         damage.text = (card.data.damage[level] + boost.damage).ToString() + " Dmg";
         // The boost is a percent: speed 1.0 with 25 shows "1.25 Spd".
         speedValue = card.data.atkSpeed * (1f + boost.atkSpeed * .01f);
         atkSpeed.text = speedValue.ToString("0.00") + " Spd";
         spellIcon.sprite = card.data.spell.icon;
         spellIcon.enabled = true;
         // Magic is scaled by the percent boost and rounded, then kept for ShowSpellDesc: 200 with
         // 50 gives 300.
         magicValue = Mathf.RoundToInt(card.data.magic[level] * (1f + boost.magic * .01f));
         magic.text = magicValue.ToString() + " Mgc";
         defense.text = (card.data.defense[level] + boost.defense).ToString() + " Def";
         defense.color = armorPierce > 0 ? debuffColor : normalColor;
         // Pierce is a percent cut, floored: 30 defense with 25 pierce shows 22.
         if (armorPierce > 0) {
            defense.text = Mathf.FloorToInt((card.data.defense[level] + boost.defense) * (1 - armorPierce / 100f)).ToString() + " Def";
         }
         shield.text = (card.data.shield[level] + boost.shield).ToString() + " Shield";
         shield.color = shieldPierce > 0 ? debuffColor : normalColor;
         // The shield cut works the same way as defense.
         if (shieldPierce > 0) {
            shield.text = Mathf.FloorToInt((card.data.shield[level] + boost.shield) * (1 - shieldPierce / 100f)).ToString() + " Shield";
         }
         spellDescObj.SetActive(false);
      }
   }

   public void ShowSpellDesc() {
      // "%D" in the spell text is replaced with the boosted magic value.
      string desc = data.spell.description.Replace("%D", magicValue.ToString());
      spellDescText.text = desc;
      spellDescObj.SetActive(true);
   }

   public void ShowTeamDesc() {
      // Tooltips are indexed by the enum's integer value.
      spellDescText.text = synergyLibrary.teamBoosts[(int)data.team].tooltip;
      spellDescObj.SetActive(true);
   }

   public void ShowSchoolDesc() {
      spellDescText.text = synergyLibrary.schoolBoosts[(int)data.school].tooltip;
      spellDescObj.SetActive(true);
   }
}
