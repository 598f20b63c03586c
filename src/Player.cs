/*
 * Per-player state: stats, decks, inventory and AI preferences. The constructor and ResetScore set
 * the start values and pick a random liked and disliked team and school. AddDraftItem takes draft
 * rewards: cards go to the hand and then through chained MergeCards calls, and exp goes to
 * ChangeExp, which works out the level again. The player whose ID equals
 * PlayerController.PLAYER_ID keeps null slots where AI players have entries removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Player
{
    
    public int ID;
    public AIController.Personality personality;
    public string playerName;
    public int testScore;

    [Header("Stats")]
    public int health;
    public int money;
    public int exp;
    public int nextExp;
    public int level;
    public int winStreak;

    public int[] levelLimits = new int[] { 0, 4, 8, 16, 32, 50, 72, 999 };

    public int[] testSessions = new int[2];

    [Header("Variables")]
    public int rerollCount;
    public bool lockMarket;

    [Header("Cards")]
    public Deck<Card> deck = new Deck<Card>();

    public Deck<Card> hand = new Deck<Card>();
    public Deck<Card> market = new Deck<Card>();
    public Deck<Item> inventory = new Deck<Item>();


    [Header("AI preferences")]
    public Team goodTeam = Team.NONE;
    public Team badTeam = Team.NONE;
    public School goodSchool = School.NONE;
    public School badSchool = School.NONE;

    public Player(int id, string name)
    {
        ID = id;
        playerName = name;

        // Personality cycles with ID: 0 AVERAGE, 1 LATE, 2 HYPER, 3 SYNERGIST, then repeats from
        // 4. A negative ID gives a negative remainder, matches no case and keeps the default.
        switch (id % 4)
        {
            case 0:
                personality = AIController.Personality.AVERAGE;
                break;
            case 1:
                personality = AIController.Personality.LATE;
                break;
            case 2:
                personality = AIController.Personality.HYPER;
                break;
            case 3:
                personality = AIController.Personality.SYNERGIST;
                break;
        }

        ResetScore();
    }

    public void ResetScore()
    {
        health = 50;
        money = 0;
        // -2 is below the first threshold of 0, so the level stays 1 until at least 2 exp arrives.
        exp = -2;
        nextExp = 0;
        level = 1;

        deck = new Deck<Card>();
        hand = new Deck<Card>();
        market = new Deck<Card>();
        inventory = new Deck<Item>();

        // Two different entries are taken after the shuffle. At least two teams besides NONE, and
        // two schools besides NONE and TEACHER, must exist.
        List<Team> teams = new List<Team>((Team[])Enum.GetValues(typeof(Team)));
        teams.Remove(Team.NONE);
        teams.Shuffle();
        List<School> schools = new List<School>((School[])Enum.GetValues(typeof(School)));
        schools.Remove(School.NONE);
        schools.Remove(School.TEACHER);
        schools.Shuffle();
        goodTeam = teams[0];
        badTeam = teams[1];
        goodSchool = schools[0];
        badSchool = schools[1];
    }


    public bool IsAlive()
    {
        return health > 0;
    }

    public void ChangeHealth(int change)
    {
        health += change;
    }

    public void ChangeMoney(int change)
    {
        money += change;
    }

    /// <summary>
    /// Level and nextExp are worked out from zero on each call. With exp 10, thresholds 0, 4 and 8
    /// pass and 16 fails, giving level 4 and nextExp 16. From 999 on every threshold passes and
    /// nextExp stays 0. The human player's deck is padded with null slots up to one per level.
    /// </summary>
    public void ChangeExp(int change)
    {
        exp += change;
        nextExp = 0;
        level = 1;

        for (int i = 0; i < levelLimits.Length; i++)
        {
            if (exp >= levelLimits[i])
            {
                level++;
            }
            else
            {
                nextExp = levelLimits[i];
                break;
            }
        }

        if (ID == PlayerController.PLAYER_ID)
        {
            while (deck.Count < level)
            {
                deck.Add(null);
            }
        }
    }

    /// <summary>
    /// Positive counts wins and negative counts losses. A change of the same sign adds to the
    /// streak; the opposite sign restarts it at change. Streak 2 with +1 gives 3; streak -3 with +1
    /// gives 1.
    /// </summary>
    public void ChangeWinStreak(int change)
    {
        if (change > 0)
        {
            winStreak = winStreak <= 0 ? change : winStreak + change;
            return;
        }
        else if (change < 0)
        {
            winStreak = winStreak >= 0 ? change : winStreak + change;
        }
    }

    /// <summary>
    /// A full hand must take the card in a null slot. If AddNull returns -1, the card's cost is
    /// paid out as money instead. Each merge raises draft.card's level before the next MergeCards
    /// call, so chained checks use the new level.
    /// </summary>
    public void AddDraftItem(DraftItem draft)
    {
        switch (draft.contentType)
        {
            case DraftItem.Type.CARD:
                if (hand.Count >= DeckController.HAND_SIZE)
                {
                    if (hand.AddNull(new Card(draft.card.level, draft.card.data)) == -1)
                    {
                        ChangeMoney(draft.card.data.cost);
                        return;
                    }
                }
                else
                {
                    hand.Add(new Card(draft.card.level, draft.card.data));
                }

                while (MergeCards(draft.card))
                {
                    draft.card.level++;
                }
                break;
            

            case DraftItem.Type.EXP:
                ChangeExp(draft.exp);
                break;
            case DraftItem.Type.ITEM:
                inventory.Add(draft.item);
                break;
            case DraftItem.Type.MONEY:
                ChangeMoney(draft.money);
                break;

            default:
                break;

        }
    }

    /// <summary>
    /// SYNERGIST players move by 1 and range from -1 to 3; others move by 0.2, from 0.6 to 1.4. A
    /// liked team with a disliked school gives 1.
    /// </summary>
    public float GetPreferenceBonus(CardData data)
    {
        float prefBonus = personality == AIController.Personality.SYNERGIST ? 1 : 0.2f;

        float bonus = 1;
        
        if (data.team == goodTeam)
        {
            bonus += prefBonus;
        }
        else if (data.team == badTeam)
        {
            bonus -= prefBonus;
        }

        if (data.school == goodSchool)
        {
            bonus += prefBonus;
        }
        else if (data.school == badSchool)
        {
            bonus -= prefBonus;
        }

        return bonus;
    }

    /// <summary>
    /// Each copy below targetLevel counts max((level - 1) * 3, 1), so levels 1 and 2 count 1 and 3.
    /// The sum is stored in card.availableCount, not returned.
    /// </summary>
    public void CountDuplicates(Card card, int targetLevel)
    {
        int count = 0;
        for (int i = 0; i < deck.cards.Count; i++)
        {
            
            if (deck.cards[i] != null && deck.cards[i].data == card.data && deck.cards[i].level < targetLevel)
            {
                count += Mathf.Max((deck.cards[i].level - 1) * 3, 1);
            }
        }

        for (int i = 0; i < hand.cards.Count; i++)
        {
            if (hand.cards[i] != null && hand.cards[i].data == card.data && hand.cards[i].level < targetLevel)
            {
                count += Mathf.Max((hand.cards[i].level - 1) * 3, 1);
            }
        }

        
        for (int i = 0; i < market.cards.Count; i++)
        {
            
            if (market.cards[i].data == card.data && market.cards[i].level < targetLevel)
            {
                count += Mathf.Max((market.cards[i].level - 1) * 3, 1);
            }
        }

        card.availableCount = count;
    }

    public bool MergeCards(Card addedCard)
    {
        List<int> cardsInDeck = deck.GetDuplicates(addedCard);
        List<int> cardsInHand = hand.GetDuplicates(addedCard);

        // When AddDraftItem calls this, the added card is already in the hand and counts toward
        // the three.
        if (cardsInDeck.Count + cardsInHand.Count >= 3)
        {
            if (personality == AIController.Personality.HYPER && addedCard.level == 2)
            {
                personality = AIController.Personality.HYPER_POST;
            }

            // Hand copies are used before deck copies, each list taken from its end. The first two
            // are emptied and the third gains a level: with 2 in the hand and 1 in the deck, both
            // hand copies go and the deck copy levels up.
            for (int i = 0; i < 3; i++)
            {
                if (cardsInHand.Count > 0)
                {
                    int index = cardsInHand[cardsInHand.Count - 1];
                    cardsInHand.RemoveAt(cardsInHand.Count - 1);

                    if (i == 2)
                    {
                        hand.cards[index].level += 1;
                    }
                    else if (ID == PlayerController.PLAYER_ID)
                    {
                        hand.cards[index] = null;
                    }
                    else
                    {
                        hand.Remove(index);
                    }
                }
                else if (cardsInDeck.Count > 0)
                {
                    int index = cardsInDeck[cardsInDeck.Count - 1];
                    cardsInDeck.RemoveAt(cardsInDeck.Count - 1);

                    if (i == 2)
                    {
                        deck.cards[index].level += 1;
                    }
                    else if (ID == PlayerController.PLAYER_ID)
                    {
                        deck.cards[index] = null;
                    }
                    else
                    {
                        deck.Remove(index);
                    }
                }
                else
                {
                    Debug.LogError("FAIL  " + i);
                }
                
                
                
            }

            return true;
        }
        return false;
    }

    
}
