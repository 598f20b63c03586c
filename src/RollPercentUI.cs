/*
 * Shows a table of roll chances from LibraryDeck.levelDistribution as percentages. It has one row
 * per deck level in a window around the given level and five columns of rolls, and it highlights
 * the row for the player's actual level.
 */
using UnityEngine;
using UnityEngine.UI;

public class RollPercentUI : MonoBehaviour
{
   public GameObject panel;
   public Image[] highlight;
   public Text[] levels;
   public Text[] roll1;
   public Text[] roll2;
   public Text[] roll3;
   public Text[] roll4;
   public Text[] roll5;

   void Start()
   {
      panel.SetActive(false);
   }

   /// <summary>
   /// Update the values and show the panel
   /// </summary>
   /// <param name="level">level of the deck</param>
   public void ShowPanel(int level) {
      int countLevel = level;
      // Clamping to 3 to 7 keeps the window inside the table; the real level is kept in countLevel
      // for the highlight.
      level = Mathf.Clamp(level, 3, 7);

      for (int i = 0; i < highlight.Length; i++) {
         // Level 5 puts Level 4 at i 0, so i 1 is highlighted; a level of 1 clamps to 3 and no row
         // matches.
         highlight[i].enabled = level - 1 + i == countLevel;
      }

      for (int i = 0; i < levels.Length; i++) {
         levels[i].text = "Level " + (level - 1 + i);
      }

      for (int i = 0; i < roll1.Length; i++) {
         // Table row L - 1 holds level L, so level 5 with i 0 shows Level 4 from row 3.
         roll1[i].text = LibraryDeck.levelDistribution[level - 2 + i, 0] + "%";
      }
      for (int i = 0; i < roll2.Length; i++) {
         roll2[i].text = LibraryDeck.levelDistribution[level - 2 + i, 1] + "%";
      }
      for (int i = 0; i < roll3.Length; i++) {
         roll3[i].text = LibraryDeck.levelDistribution[level - 2 + i, 2] + "%";
      }
      for (int i = 0; i < roll4.Length; i++) {
         roll4[i].text = LibraryDeck.levelDistribution[level - 2 + i, 3] + "%";
      }
      for (int i = 0; i < roll5.Length; i++) {
         roll5[i].text = LibraryDeck.levelDistribution[level - 2 + i, 4] + "%";
      }

      panel.SetActive(true);
   }
}
