/*
 * Holds the card and item catalogues and the shared card pool, and fills the market, the opening
 * selection and the item draft. Cards are drawn from DeckPool by cost, and GetCardFromLevel first
 * chooses that cost from the player's level. Cards leaving a deck go back through ReturnCard,
 * ReturnDeck or FillMarket so the pool can deal them again. Awake builds the pool and ResetCards
 * rebuilds it from the same catalogue.
 */
using System.Collections.Generic;
using UnityEngine;

public class LibraryDeck : MonoBehaviour
{
    /// 0: 1, 1: 2, 2: 3, 3: 4, 4: 5
    public static readonly int[,] levelDistribution = {
        {100, 0, 0, 0, 0},
        {100, 0, 0, 0, 0},
        {75, 25, 0, 0, 0},
        {50, 35, 15, 0, 0},
        {35, 30, 25, 10, 0},
        {25, 25, 30, 15, 5},
        {15, 25, 30, 20, 10},
        {10, 20, 30, 25, 15},
    };

    

    const int START_SELECTION_SIZE = 3;
    public const int MARKET_SIZE = 4;

    public CardData[] cards;
    [SerializeField]
    DeckPool deckPool;

    
    void Awake()
    {
        deckPool = new DeckPool(cards);
    }

    public void ResetCards()
    {
        deckPool = new DeckPool(cards);
    }

    /// <summary>
    /// level must be 1 to 8, the rows of levelDistribution; columns give percent chances for costs
    /// 1 to 5, and every row sums to 100. The roll 0 to 99 is reduced by each percentage in turn.
    /// At level 4 a roll of 60 goes 60-50=10, then 10-35=-25, giving cost 2. Because the rows sum
    /// to 100, the loop returns before the error line.
    /// </summary>
    public CardData GetCardFromLevel(int level)
    {
        
        int randomIndex = Random.Range(0, 100);
        for (int i = 0; i < 5; i++)
        {
            randomIndex -= (levelDistribution[level-1, i]);
            // Uses < 0, so a roll equal to a running total moves on to the next cost: at level 3,
            // rolls 0 to 74 give cost 1, as levelDistribution says.
            if (randomIndex < 0)
            {
                return GetCostCard(i + 1);
            }
        }
        Debug.LogError("Wtf?");
        return null;
    }

    public void ShufflePool()
    {
        deckPool.Shuffle();
    }

    public void ReturnCard(Card card)
    {
        deckPool.ReturnCard(card);
    }

    public void ReturnDeck(Deck<Card> deck)
    {
        deckPool.ReturnCard(deck.cards);
    }

    public CardData GetCostCard(int cost)
    {
        return deckPool.GetCard(cost);
    }

    public ItemData[] items;

    public ItemData GetRandomItem()
    {
        int index = Random.Range(0, items.Length);
        return items[index];
    }

    

    /// <summary>
    /// When unlocked, every current card goes back to the pool before the deck is reset. Either way
    /// the market ends with MARKET_SIZE (4) level-1 cards drawn for playerLevel. The pool is
    /// shuffled only when the market is unlocked and shuffle is set.
    /// </summary>
    public void FillMarket(Deck<Card> market, int playerLevel, bool lockedMarket, bool shuffle)
    {
        if (!lockedMarket)
        {
            for (int i = 0; i < market.Count; i++)
            {
                if (market.cards[i] != null)
                {
                    deckPool.ReturnCard(market.cards[i]);
                }
            }
            market.ResetDeck();
        }

        // A locked market's empty slots, left by bought cards, are filled in place first.
        while (market.cards.Contains(null))
        {
            market.AddNull(new Card(1, GetCardFromLevel(playerLevel)));
        }

        // Then cards are appended from the current count up to MARKET_SIZE.
        for (int i = market.Count; i < MARKET_SIZE; i++)
        {
            market.Add(new Card(1, GetCardFromLevel(playerLevel)));
        }

        if (!lockedMarket & shuffle)
        {
            deckPool.Shuffle();
        }
    }

    /// <summary>
    /// Draws START_SELECTION_SIZE (3) different cost-2 cards. A card whose data is already in
    /// characters goes back to the pool and the slot is retried; more than 100 retries throw. Items
    /// get no retry: a shuffled entry already in itemSel is skipped, so itemSel can end with fewer
    /// than three. items needs at least three entries.
    /// </summary>
    public void FillStartSelection(Deck<DraftItem> characters, Deck<DraftItem> itemSel)
    {
        int failCount = 0;
        for (int i = 0; i < START_SELECTION_SIZE; i++)
        {
            Card starter = new Card(1, GetCostCard(2));
            bool founded = false;
            for (int j = 0; j < characters.Count; j++)
            {
                if (characters.cards[j].card?.data == starter.data)
                {
                    founded = true;
                    break;
                }
            }

            if (founded)
            {
                deckPool.ReturnCard(starter);
                i--;
                failCount++;
                if (failCount > 100)
                {
                    throw new System.Exception("Could not find a start selection for the player");
                }
                continue;
            }

            characters.Add(new DraftItem() { contentType = DraftItem.Type.CARD, card = starter });
        }

        items.Shuffle();

        for (int i = 0; i < START_SELECTION_SIZE; i++)
        {
            Item starter = new Item(items[i]);
            bool founded = false;
            for (int j = 0; j < itemSel.Count; j++)
            {
                if (itemSel.cards[j].item?.data == starter.data)
                {
                    founded = true;
                    break;
                }
            }

            if (founded)
            {
                continue;
            }

            itemSel.Add(new DraftItem() { contentType = DraftItem.Type.ITEM, item = starter });
        }


    }

    /// <summary>
    /// Makes max(5, playerCount + 1) entries from a 14-entry options list, so it handles at most 13
    /// players. ITEM is inserted at 0, 2 and 5 after the shuffle. Each insert lands after the
    /// earlier ones, so a five-entry draft has at least three items.
    /// </summary>
    public void FillDraft(Deck<DraftItem> draft, int playerCount, int round)
    {
        DraftItem tempDraft  = null;
        draft.ResetDeck();
        List<DraftItem.Type> options = new List<DraftItem.Type> { 
            DraftItem.Type.CARD,
            DraftItem.Type.CARD,
            DraftItem.Type.CARD,
            DraftItem.Type.EXP,
            DraftItem.Type.EXP,
            DraftItem.Type.EXP,
            DraftItem.Type.ITEM,
            DraftItem.Type.ITEM,
            DraftItem.Type.MONEY,
            DraftItem.Type.MONEY,
            DraftItem.Type.MONEY
        };

        options.Shuffle();
        options.Insert(0, DraftItem.Type.ITEM);
        options.Insert(2, DraftItem.Type.ITEM);
        options.Insert(5, DraftItem.Type.ITEM);

        int optionCount = Mathf.Max(5, playerCount + 1);
        for (int i = 0; i < optionCount; i++)
        {
            switch (options[i])
            {
                case DraftItem.Type.ITEM:
                    tempDraft = new DraftItem() { item = new Item(GetRandomItem()) };
                    break;
                case DraftItem.Type.CARD:
                    // Cost rises every 6 rounds and is capped at 5: round 0 gives 2, round 12
                    // gives 4, round 18 and later give 5.
                    tempDraft = new DraftItem() { card = new Card(1, GetCostCard(Mathf.Min(5, 2 + round / 6))) };
                    break;
                case DraftItem.Type.MONEY:
                    // Unity's int Random.Range leaves out the upper bound. Round 0 gives Range(2,
                    // 3), always 2; round 8 gives Range(2, 4), so 2 or 3.
                    tempDraft = new DraftItem() { money = Random.Range(Mathf.Max(2, 1 + round / 6), Mathf.Max(3, 2 + round / 4)) };
                    break;
                case DraftItem.Type.EXP:
                    // Always even: round 0 gives Range(1, 2) = 1, so 2 exp; round 12 gives
                    // Range(3, 4) = 3, so 6.
                    tempDraft = new DraftItem() { exp = Random.Range(1 + round / 6, Mathf.Max(2 , 1 + round / 4)) * 2 };
                    break;
                default:
                    break;
            }

            tempDraft.contentType = options[i];
            draft.Add(tempDraft);
        }
    }
}
