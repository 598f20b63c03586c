/*
 * Runs one player's item screen between rounds. Setup hooks the static hover delegates to this
 * instance, stores the player and the number of picks left, and builds the draft row plus the
 * deck, hand and inventory rows. Clicking a draft entry calls SelectItem, which shows the entry
 * and records its position. MoveToInventory then gives that entry to the player, spends one pick
 * and rebuilds every row. Leave undoes Setup and returns the cards left in both draft lists to the
 * library pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemController : MonoBehaviour
{
    public delegate void OnItemCardHover(Item item);
    /// <summary>
    /// Both hover delegates are static. Setup adds this instance's handlers and Leave removes them,
    /// so a second Setup without a Leave makes each hover run the handler twice.
    /// </summary>
    public static OnItemCardHover itemHover;
    public delegate void OnDraftHover(DraftItem draft);
    public static OnDraftHover draftHover;

    public LibraryDeck library;
    public AIController aiController;
    public GameObject sceneObject;
    public Player currentPlayer;

    public GameObject deckButton;
    public static readonly int[] draftList1 = new int[] { 6, 4, 2, 0, 7, 5, 3, 1 };
    public static readonly int[] draftList2 = new int[] { 7, 5, 3, 1, 6, 4, 2, 0 };

    [HideInInspector]
    public Deck<DraftItem> itemDraft1 = new Deck<DraftItem>();
    [HideInInspector]
    public Deck<DraftItem> itemDraft2 = new Deck<DraftItem>();

    [Header("UI")]
    public PlayerStatsUI statsUI;
    public SynergyUI synergy;

    [Header("Items")]
    public PlayingItem showcaseItem;


    public TemplateRecycler deckTemplateList;
    public TemplateRecycler handTemplateList;
    public TemplateRecycler inventoryTemplateList;
    public TemplateRecycler draftTemplateList;
    public GameObject draftTitle;
    public GameObject pickButton;
    /// <summary>
    /// Picks left on this visit. GetActiveDraft turns 2 and 1 into the two draft lists, and any
    /// other value into a fresh Deck.
    /// </summary>
    private int canDraft;
    /// <summary>
    /// Picks the list shown while two picks remain; the other list is shown for the last pick.
    /// </summary>
    private bool list1First;
    /// <summary>
    /// Position in the active list of the entry clicked last. MoveToInventory removes this
    /// position, and the pick button only appears after SelectItem has set it.
    /// </summary>
    private int pickIndex;
    /// <summary>
    /// The handlers, player and pick count are stored before RespawnEverything and the button
    /// states, because both read canDraft and currentPlayer. With draftCount 0 the deck button
    /// shows at once.
    /// </summary>
    public void Setup(Player player, int draftCount, bool list1First)
    {
        itemHover += UpdateItemInfo;
        draftHover += UpdateDraftItemInfo;
        currentPlayer = player;
        canDraft = draftCount;
        this.list1First = list1First;
        showcaseItem.SetItemInfo(null);
        pickButton.SetActive(false);
        synergy.UpdateSynergy(currentPlayer.deck, false);
        statsUI.UpdateUI(currentPlayer);
        RespawnEverything();
        deckButton.SetActive(canDraft <= 0);
        draftTitle.SetActive(canDraft > 0);

        sceneObject.SetActive(true);
    }

    /// <summary>
    /// With list1First true, the first pick comes from itemDraft1. Once MoveToInventory drops
    /// canDraft to 1, the same call returns itemDraft2, so the screen moves to the second list
    /// without further code.
    /// </summary>
    private Deck<DraftItem> GetActiveDraft()
    {
        if (canDraft == 2)
        {
            return list1First ? itemDraft1 : itemDraft2;
        }
        if (canDraft == 1)
        {
            return list1First ? itemDraft2 : itemDraft1;
        }
        return new Deck<DraftItem>();
    }

    /// <summary>
    /// Only entries that hold a card go back to the library; item, money and exp entries are
    /// skipped. Picked entries were already removed by MoveToInventory, so they are not returned.
    /// </summary>
    public void Leave()
    {
        itemHover -= UpdateItemInfo;
        draftHover -= UpdateDraftItemInfo;
        sceneObject.SetActive(false);
        for (int i = 0; i < itemDraft1.Count; i++)
        {
            if (itemDraft1.cards[i].card != null)
            {
                library.ReturnCard(itemDraft1.cards[i].card);
            }
        }
        for (int i = 0; i < itemDraft2.Count; i++)
        {
            if (itemDraft2.cards[i].card != null)
            {
                library.ReturnCard(itemDraft2.cards[i].card);
            }
        }
    }

    private void RespawnEverything()
    {
        SpawnDraftItems();
        SpawnPlayerItems();
    }

    private void SpawnPlayerItems()
    {
        deckTemplateList.Clear();
        for (int i = 0; i < currentPlayer.deck.Count; i++)
        {
            CharacterIcon newCard = deckTemplateList.CreateEntry<CharacterIcon>();
            
            newCard.SetCard(currentPlayer.deck.cards[i], -1);
            newCard.GetComponent<Button>().onClick.AddListener(newCard.Click);
        }
        handTemplateList.Clear();
        for (int i = 0; i < currentPlayer.hand.Count; i++)
        {
            CharacterIcon newCard = handTemplateList.CreateEntry<CharacterIcon>();
            
            newCard.SetCard(currentPlayer.hand.cards[i], -1);
            newCard.GetComponent<Button>().onClick.AddListener(newCard.Click);
        }
        inventoryTemplateList.Clear();
        for (int i = 0; i < currentPlayer.inventory.Count; i++)
        {
            MiniItem newCard = inventoryTemplateList.CreateEntry<MiniItem>();
            // Inventory items are wrapped in a PLAYER-typed DraftItem. Their Click raises
            // draftHover, and UpdateDraftItemInfo shows them but hides the pick button for that
            // type.
            newCard.SetItem(currentPlayer.inventory.cards[i], -1, new DraftItem() { contentType = DraftItem.Type.PLAYER, item = currentPlayer.inventory.cards[i] });
            newCard.GetComponent<Button>().onClick.AddListener(newCard.Click);
            newCard.GetComponent<RectTransform>().sizeDelta = new Vector2(96f, 96f);
        }
        
        
    }

    private void SpawnDraftItems()
    {
        draftTemplateList.Clear();
        
        Deck<DraftItem> activeDeck = GetActiveDraft();
        for (int i = 0; i < activeDeck.Count; i++)
        {
            int index = i;
            
            // Each entry keeps its list position i, which onLeftClick hands back to SelectItem. A
            // type with no case here, such as PLAYER, leaves the entry unset.
            MiniItem newCard = draftTemplateList.CreateEntry<MiniItem>();
            switch (activeDeck.cards[i].contentType)
            {
                case DraftItem.Type.ITEM:
                    newCard.SetItem(activeDeck.cards[i].item, index);
                    break;
                case DraftItem.Type.CARD:
                    newCard.SetCard(activeDeck.cards[i], index);
                    break;
                case DraftItem.Type.MONEY:
                    newCard.SetMoney(activeDeck.cards[i], index);
                    break;
                case DraftItem.Type.EXP:
                    newCard.SetExp(activeDeck.cards[i], index);
                    break;
                default:
                    break;
            }
            newCard.onLeftClick = SelectItem;
        }
    }

    void SelectItem(int index)
    {
        Deck<DraftItem> activeDeck = GetActiveDraft();
        UpdateDraftItemInfo(activeDeck.cards[index]);
        pickIndex = index;
    }

    /// <summary>
    /// Does nothing once picks are spent. The entry is removed from the list that is active before
    /// the decrement, so afterwards the next list (or none) shows. The AI update runs only on the
    /// last pick. The showcase and pick button are cleared, so a fresh selection is needed before
    /// the next pick.
    /// </summary>
    public void MoveToInventory()
    {
        if (canDraft <= 0)
        {
            return;
        }
        DraftItem draft = GetActiveDraft().Remove(pickIndex);

        currentPlayer.AddDraftItem(draft);
        canDraft--;
        if (canDraft == 0)
        {
            aiController.AI_UpdateItems(true, 1);
        }
        Deck<DraftItem> activeDeck = GetActiveDraft();
        draftTitle.SetActive(canDraft > 0);
        deckButton.SetActive(canDraft <= 0);
        showcaseItem.SetItemInfo(null);
        pickButton.SetActive(false);
        synergy.UpdateSynergy(currentPlayer.deck, false);
        statsUI.UpdateUI(currentPlayer);
        RespawnEverything();
    }

    void UpdateItemInfo(Item item)
    {
        showcaseItem.SetItemInfo(item.data);
    }

    /// <summary>
    /// Every type turns the pick button on except PLAYER, which turns it off again, so only draft
    /// entries can be picked. A PLAYER wrapper shows its card if set, else its item.
    /// </summary>
    void UpdateDraftItemInfo(DraftItem draft)
    {
        pickButton.SetActive(true);
        switch (draft.contentType)
        {
            case DraftItem.Type.ITEM:
                showcaseItem.SetItemInfo(draft.item.data);
                break;
            case DraftItem.Type.CARD:
                showcaseItem.SetCardInfo(draft.card.data);
                break;
            case DraftItem.Type.MONEY:
                showcaseItem.SetMoneyInfo(draft.money);
                break;
            case DraftItem.Type.EXP:
                showcaseItem.SetExpInfo(draft.exp);
                break;
            case DraftItem.Type.PLAYER:
                if (draft.card != null)
                {
                    showcaseItem.SetCardInfo(draft.card.data);
                }
                else if (draft.item != null)
                {
                    showcaseItem.SetItemInfo(draft.item.data);
                }
                pickButton.SetActive(false);
                break;
            default:
                break;
        }
    }

    
}
