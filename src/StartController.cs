/*
 * Drives the draft screen where a player picks one card and one item from two prepared selections.
 * Setup subscribes to the static hover event, builds a toggle per offer and shows the scene. Leave
 * unsubscribes and hides it. Toggles write the chosen index and refresh the showcase, and GoToDeck
 * hands both picks to the player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StartController : MonoBehaviour
{
    public LibraryDeck library;
    public GameObject sceneObject;
    public Player currentPlayer;
    public GameObject deckButton;

    [HeaderAttribute("Items")]
    public PlayingItem showcaseItem;
    public ToggleGroup cardGroup;
    public ToggleGroup itemGroup;

    [HideInInspector]
    public Deck<DraftItem> cardSelection = new Deck<DraftItem>();
    [HideInInspector]
    public Deck<DraftItem> itemSelection = new Deck<DraftItem>();
    public TemplateRecycler cardRecycler;
    public TemplateRecycler itemRecycler;

    /// <summary>
    /// Selected offer per list. Both start at 0 and are updated only by the toggle listeners.
    /// </summary>
    int cardIndex;
    int itemIndex;

    public void Setup(Player player)
    {
        // Subscription to a static event. It must be paired with the removal in Leave, or repeated
        // Setup calls stack handlers and each hover refreshes the showcase more than once.
        ItemController.draftHover += UpdateDraftItemInfo;
        currentPlayer = player;

        SpawnSelection();

        sceneObject.SetActive(true);
    }

    public void Leave()
    {
        ItemController.draftHover -= UpdateDraftItemInfo;
        sceneObject.SetActive(false);
    }

    void SpawnSelection()
    {
        for (int i = 0; i < cardSelection.Count; i++)
        {
            // A copy of the loop counter for the closure. Capturing i directly would give every
            // listener the final value.
            int index = i;
            MiniItem mini = cardRecycler.CreateEntry<MiniItem>();
            mini.SetCard(cardSelection.cards[index], index);
            Toggle toggle = mini.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(delegate {
                if (toggle.isOn)
                {
                    cardIndex = index;
                    UpdateDraftItemInfo(cardSelection.cards[index]);
                }
            });
            // Setting isOn fires the listener added above, so the first entry is selected and
            // shown without a click. Because the item loop runs last, the showcase ends on the
            // first item.
            if (i == 0)
            {
                toggle.isOn = true;
            }
            // The group is attached after the first toggle is switched on, so the group registers
            // it as the active one.
            toggle.group = cardGroup;
        }

        for (int i = 0; i < itemSelection.Count; i++)
        {
            int index = i;
            MiniItem mini = itemRecycler.CreateEntry<MiniItem>();
            mini.SetItem(itemSelection.cards[index].item, index, itemSelection.cards[index]);
            Toggle toggle = mini.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(delegate
            {
                if (toggle.isOn)
                {
                    itemIndex = index;
                    UpdateDraftItemInfo(itemSelection.cards[index]);
                }
            });
            if (i == 0)
            {
                toggle.isOn = true;
            }
            toggle.group = itemGroup;
        }
    }

    void UpdateDraftItemInfo(DraftItem draft)
    {
        // Draft types other than ITEM and CARD leave the showcase unchanged.
        switch (draft.contentType)
        {
            case DraftItem.Type.ITEM:
                showcaseItem.SetItemInfo(draft.item.data);
                return;
            case DraftItem.Type.CARD:
                showcaseItem.SetCardInfo(draft.card.data);
                return;
        }
    }

    /// <summary>
    /// Adds the currently toggled card and item to the player. Both selections must be non-empty,
    /// since the indices are used without a bounds check.
    /// </summary>
    public void GoToDeck()
    {
        currentPlayer.AddDraftItem(cardSelection.cards[cardIndex]);
        currentPlayer.AddDraftItem(itemSelection.cards[itemIndex]);
    }
}
