/*
 * Shows one card as a character sprite plus a star sprite chosen by the card's level, hiding both
 * images when the card is null; clicking sends the card as a PLAYER draft item through
 * ItemController.draftHover.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterIcon : MonoBehaviour {
    public IconLibrary iconLibrary;
    public int index;
    public Image icon;  // the character sprite
    public Image stars; // the card star sprite
    public Card card;
    private DraftItem draft;

    public void SetCard(Card card, int index) {
        this.card = card;
        this.index = index;

        // The draft item is built before the null check, so clicking an empty icon still sends an
        // item whose card is null.
        draft = new DraftItem{contentType = DraftItem.Type.PLAYER, card = card};

        if (card == null) {
            icon.enabled = false;
            stars.enabled = false;
            return;
        }
        icon.sprite = card.data.icon;
        stars.sprite = iconLibrary.GetLevelSprite(card.level);

        icon.enabled = true;
        stars.enabled = true;
    }

    public void Click() {
        ItemController.draftHover?.Invoke(this.draft);
    }
}
