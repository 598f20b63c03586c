/*
 * Sets the static seat ID that PlayerController treats as the human; -1 leaves all seats to the
 * AI.
 */
using UnityEngine;

public class SetPlayerIDButton : MonoBehaviour
{
   public void SetPlayerID(int id) {
      PlayerController.PLAYER_ID = id;
   }
}
