/*
 * Runs every player other than the local one: it gives each a starting card and item, makes their
 * picks from two item drafts in turn order, buys and merges market cards, chooses which cards to
 * play, and spends leftover money according to personality. AI_UpdateItems keeps its place in both
 * draft orders in draftPos1 and draftPos2, so it can pause at the local player's turn and resume
 * on the next call. The comparison methods read the player from sortingPlayer and the active
 * synergies from synergies. BuyCards and SelectTeam therefore set those fields before they sort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIController : MonoBehaviour
{
    /// <summary>
    /// kCount takes the value 4, one past the last of the four entries listed before it, and
    /// HYPER_POST follows it with the value 5.
    /// </summary>
    public enum Personality
    {
        LATE   = 0,
        AVERAGE,
        HYPER,
        SYNERGIST,
        kCount,

        HYPER_POST,
    }

    public PlayerController playerController;
    public DeckController deckController;
    public ItemController itemController;
    public FightingController fightingController;
    public FightingController[] aiFightingControllers;
    public LibraryDeck library;

    public SynergyLibrary synergyLibrary;

    /// <summary>
    /// Synergies of the team most recently gathered, read by CalculateStrengthScore; SelectTeam
    /// always refreshes them, BuyCards only for SYNERGIST players.
    /// </summary>
    private List<Synergy> synergies;
    

    /// <summary>
    /// Player whose personality and preferences the comparison methods read while a list is being
    /// sorted.
    /// </summary>
    private Player sortingPlayer;
    /// <summary>
    /// Next index into ItemController.draftList1; kept between calls so a call with afterPlayer
    /// true continues past the local player's slot.
    /// </summary>
    private int draftPos1;
    private int draftPos2;

    /// <summary>
    /// Each player whose ID differs from PLAYER_ID gets one level-1 card from
    /// library.GetCostCard(2) and one random item; the local player gets nothing here.
    /// </summary>
    public void AI_SetStartSelection()
    {
        for(int i=0;i<playerController.players.Count;++i)
        {
            if(playerController.players[i].ID != PlayerController.PLAYER_ID)
            { 
                playerController.players[i].deck.Add(new Card(1, library.GetCostCard(2)));
                playerController.players[i].inventory.Add(new Item(library.GetRandomItem()));
            }
        }
    }

    /// <summary>
    /// With afterPlayer false both positions restart at 0. Slots whose index is not below the
    /// player count, and dead players, are stepped over without picking. Reaching the local player
    /// steps past that slot and stops the loop, so the next call with afterPlayer true resumes
    /// right after it. Each other player takes draftCount items.
    /// </summary>
    public void AI_UpdateItems(bool afterPlayer, int draftCount)
    {
        if(afterPlayer == false)
        {
            draftPos1 = draftPos2 = 0;
        }

        while(draftPos1 < playerController.players.Count)
        {
            if(ItemController.draftList1[draftPos1] >= playerController.players.Count)
            {
                ++draftPos1;
                continue;
            }

            Player p = playerController.players[ItemController.draftList1[draftPos1]];
            if(p.IsAlive() == false)
            {
                ++draftPos1;
                continue;
            }

            if(p.ID == PlayerController.PLAYER_ID)
            {
                ++draftPos1;
                Debug.Log("Stopping at first: " + draftPos1);
                break;
            }

            for(int c=0;c<draftCount;++c)
            {
                // PickItem always takes index 0, so re-sorting before every pick makes each pick
                // the top-valued entry still left.
                itemController.itemDraft1.cards.Sort(ValueDraft);
                PickItem(p, itemController.itemDraft1);
            }

            ++draftPos1;
        }

        // The second draft order is walked the same way and independently, starting wherever
        // draftPos2 stopped.
        while(draftPos2 < playerController.players.Count)
        {
            if(ItemController.draftList2[draftPos2] >= playerController.players.Count)
            {
                ++draftPos2;
                continue;
            }

            Player p = playerController.players[ItemController.draftList2[draftPos2]];
            if(p.IsAlive() == false)
            {
                ++draftPos2;
                continue;
            }

            if(p.ID == PlayerController.PLAYER_ID)
            {
                ++draftPos2;
                Debug.Log("Stopping at second: " + draftPos2);
                break;
            }

            for(int c=0;c<draftCount;++c)
            {
                itemController.itemDraft2.cards.Sort(ValueDraft);
                PickItem(p, itemController.itemDraft2);
            }

            ++draftPos2;
        }
    }

    /// <summary>
    /// Comparison for List.Sort, where a negative result puts x first. Two entries without an item
    /// rank by max(card cost or 0, exp, money), higher first. Example: x has cost 3, exp 1 and
    /// money 5, giving 5; y has cost 4 and money 2, giving 4; the result is 4 - 5 = -1, so x comes
    /// first. On a tie, the entry whose card-or-exp value was below its money goes after the other.
    /// Entries that hold an item come before those that don't, and two item entries compare equal.
    /// </summary>
    private int ValueDraft(DraftItem x, DraftItem y)
    {
        if(x.item == null && y.item == null)
        {
            int xValue = Mathf.Max(x.card != null ? x.card.data.cost : 0, x.exp);
            int yValue = Mathf.Max(y.card != null ? y.card.data.cost : 0, y.exp);
            bool xAffordable = xValue < x.money;
            bool yAffordable = yValue < y.money;
            xValue = Mathf.Max(xValue, x.money);
            yValue = Mathf.Max(yValue, y.money);
            if(xValue != yValue)
            {
                return yValue - xValue;
            }
            if(xAffordable != yAffordable)
            {
                return xAffordable ? 1 : -1;
            }
            return 0;
        }

        if(x.item == null)
        {
            return 1;
        }
        if(y.item == null)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Takes the first entry, so callers sort the deck beforehand.
    /// </summary>
    private void PickItem(Player player, Deck<DraftItem> itemDeck)
    {
        DraftItem draft = itemDeck.Remove(0);
        player.AddDraftItem(draft);
    }

    /// <summary>
    /// For each living player other than the local one, this buys cards, picks the team and then
    /// calls AdditionalActions. A true result means money went into a reroll, and --i handles the
    /// same player again with the new market. This repeats until AdditionalActions returns false.
    /// </summary>
    public void AI_UpdateDeck()
    {
        for(int i=0;i<playerController.players.Count;++i)
        {
            Player p = playerController.players[i];
            if(p.ID == PlayerController.PLAYER_ID)
            {
                continue;
            }
            if(p.IsAlive() == false)
            {
                continue;
            }

            BuyCards(p);
            SelectTeam(p);
            if(AdditionalActions(p))
            {
                --i;
            }
        }
    }

    /// <summary>
    /// Returns true only after a reroll has been paid for. LATE needs level + LEVELUP_COST money
    /// and buys exp before every reroll. AVERAGE, HYPER_POST and SYNERGIST count rerolls and buy
    /// exp on every third one. HYPER needs money of at least its level and only rerolls. Any other
    /// personality logs an error and returns false.
    /// </summary>
    private bool AdditionalActions(Player player)
    {
        if(player.personality == Personality.LATE)
        {
            if(player.money < player.level + DeckController.LEVELUP_COST)
            {
                return false;
            }
            BuyExp(player);
            Reroll(player);
            return true;
        }
        else if(player.personality == Personality.AVERAGE || player.personality == Personality.HYPER_POST || player.personality == Personality.SYNERGIST)
        {
            // shiftCost is 1 only when the coming increment makes rerollCount a multiple of 3, the
            // step that also buys exp; for example a count of 5 becomes 6, so the check then adds
            // LEVELUP_COST.
            int shiftCost = player.rerollCount % 3 == 2 ? 1 : 0;
            if(player.money < player.level + DeckController.LEVELUP_COST * shiftCost)
            {
                return false;
            }
            player.rerollCount++;
            if(player.rerollCount % 3 == 0)
            {
                BuyExp(player);
            }
            Reroll(player);
            return true;
        }
        else if(player.personality == Personality.HYPER)
        {
            if(player.money < player.level)
            {
                return false;
            }
            Reroll(player);
            return true;
        }

        Debug.LogError("Unknown personality: " + player.personality);
        return false;
    }

    /// <summary>
    /// matchIndex must be a valid index into aiFightingControllers; both players of the match are
    /// handed to that controller.
    /// </summary>
    public void AI_Fight(Matchup match, int matchIndex)
    {
        aiFightingControllers[matchIndex].AI_Setup(match.player1, match.player2);
    }

    /// <summary>
    /// Strongest first: the card's own score at its level, raised by the current synergies. level
    /// starts at 1, so level-1 indexes the score array.
    /// </summary>
    private int StrengthCards(Card x, Card y)
    {
        if(x.IsSame(y))
        {
            return 0;
        }
        
        int xValue = CalculateStrengthScore(x.data.score[x.level-1], x, sortingPlayer);
        int yValue = CalculateStrengthScore(y.data.score[y.level-1], y, sortingPlayer);
        return yValue - xValue;
    }

    /// <summary>
    /// Same ordering as StrengthCards, but it starts from the buy score, which weighs available
    /// copies and the player's preference.
    /// </summary>
    private int BuyStrengthCards(Card x, Card y)
    {
        if(x.IsSame(y))
        {
            return 0;
        }
        
        int xValue = CalculateStrengthScore(CalculateBuyScore(x, sortingPlayer), x, sortingPlayer);
        int yValue = CalculateStrengthScore(CalculateBuyScore(y, sortingPlayer), y, sortingPlayer);
        return yValue - xValue;
    }

    private void Reroll(Player player)
    {
        player.ChangeMoney(-DeckController.REROLL_COST);
        library.FillMarket(player.market, player.level, false, true);
    }

     /// <summary>
     /// Returns without paying when nextExp equals 999; otherwise it pays LEVELUP_COST for
     /// LEVELUP_EXP_GAIN experience.
     /// </summary>
     private void BuyExp(Player player)
    {
        if(player.nextExp == 999)
        {
            return;
        }
        player.ChangeMoney(-DeckController.LEVELUP_COST);
        player.ChangeExp(DeckController.LEVELUP_EXP_GAIN);
    }

    /// <summary>
    /// Higher level first; at equal level the higher buy score comes first; the same data at the
    /// same level compares equal.
    /// </summary>
    private int ValueCards(Card x, Card y)
    {
        if(x.IsSame(y))
        {
            return 0;
        }

        if(x.level != y.level)
        {
            return y.level - x.level;
        }

        int xValue = CalculateBuyScore(x, sortingPlayer);
        int yValue = CalculateBuyScore(y, sortingPlayer);
        return yValue - xValue;
    }

    /// <summary>
    /// The copy-count score is scaled by the player's preference bonus for this card data and
    /// rounded; for example 40 × 1.25 gives 50.
    /// </summary>
    private int CalculateBuyScore(Card card, Player player)
    {
        float multiplier = player.GetPreferenceBonus(card.data);
        return Mathf.RoundToInt(CalculateCardScore(card.availableCount, card.data) * multiplier);
    }

    /// <summary>
    /// Builds the boost the card would get from the synergies at the player's level and folds each
    /// death buff into it as an item. The result is base × multiplier + flat, rounded. Cards
    /// flagged isDuplicate use 1 for both, so they score base + 1.
    /// </summary>
    private int CalculateStrengthScore(int baseScore, Card x, Player player)
    {
        Boost boost = synergyLibrary.GenerateBoost(synergies, x.data.school, x.data.team, player.level);
        // c is read once, so death buffs that AddItem appends during the loop are not folded in
        // again.
        int i, c = boost.deathBuffs.Count;
        for(i = 0; i < c; ++i)
        {
            boost.AddItem(boost.deathBuffs[i]);
        }
        
        float baseScoreMultiplier = !x.isDuplicate ? x.GetBoostScoreMultiplier(boost) : 1f;
        float baseScoreFlat = !x.isDuplicate ? x.GetBoostScoreFlat(boost, player.level, x.isDuplicate) : 1f;
        return Mathf.RoundToInt(baseScore * baseScoreMultiplier + baseScoreFlat);
    }

    private int SortLevel(Card x, Card y)
    {
        return y.level - x.level;
    }

    /// <summary>
    /// LATE and SYNERGIST value cards up to level 2, the others up to level 3, matching maxPossible
    /// in BuyCards; sum is availableCount as filled in by CountDuplicates.
    /// </summary>
    private int CalculateCardScore(int sum, CardData data)
    {
        if(sortingPlayer.personality == Personality.LATE || sortingPlayer.personality == Personality.SYNERGIST)
        {
            return CalculateCardScore2Star(sum, data);
        }

        return CalculateCardScore3Star(sum, data);
    }

    /// <summary>
    /// With 2 copies the score blends one third of level 2 and two thirds of level 1: scores of 60
    /// and 30 give (60+30+30)/3 = 40. With 3 or more copies it is the level-2 score.
    /// </summary>
    private int CalculateCardScore2Star(int sum, CardData data)
    {
        switch(sum)
        {
            case 0:
            case 1:
                return data.score[0];
            case 2:
                return (data.score[1] + data.score[0] + data.score[0]) / 3;
            default:
                return data.score[1];
        }
    }

    /// <summary>
    /// 3 and 4 copies give the level-2 score, 5 gives two thirds level 2 and one third level 3, 6
    /// and 7 give the mean of levels 2 and 3, and 8 or more give level 3. Integer division
    /// truncates each blend.
    /// </summary>
    private int CalculateCardScore3Star(int sum, CardData data)
    {
        switch(sum)
        {
            case 0:
            case 1:
                return data.score[0];
            case 2:
                return (data.score[1] + data.score[0] + data.score[0]) / 3;
            case 3:
                return data.score[1];
            case 4:
                return data.score[1];
            case 5:
                return (data.score[1] + data.score[1] + data.score[2]) / 3;
            case 6:
            case 7:
                return (data.score[1] + data.score[2]) / 2;
            default:
                return data.score[2];
        }
    }

    /// <summary>
    /// Counts copies for each market card, capped at maxPossible, and sorts the market by value. It
    /// then buys, in that order, every card whose cost fits the player's remaining money: the card
    /// goes into the deck, its cost is paid, and merging is repeated.
    /// </summary>
    private void BuyCards(Player player)
    {
        sortingPlayer = player;
        int maxPossible = player.personality == Personality.LATE || player.personality == Personality.SYNERGIST ? 2 : 3;
        for(int i=0;i<player.market.Count;++i)
        {
            player.CountDuplicates(player.market.cards[i], maxPossible);
        }

        if(player.personality == Personality.SYNERGIST)
        {
            // For SYNERGIST the synergies are counted over hand, deck and market together, so
            // cards not yet bought add to them. Empty hand slots (null) are dropped first.
            List<Card> team = new List<Card>(player.hand.cards);
            team.RemoveAll(x => x == null);
            team.AddRange(player.deck.cards);
            team.AddRange(player.market.cards);
            synergies = synergyLibrary.GetSynergies(team);
            player.market.cards.Sort(BuyStrengthCards);
        }
        else
        {
            player.market.cards.Sort(ValueCards);
        }
        
        for(int i = 0; i < player.market.Count; ++i)
        {
            if(player.money >= player.market.cards[i].data.cost)
            {
                // Removing at i shifts the next card into slot i, so i steps back to weigh it.
                Card c = player.market.Remove(i);
                --i;
                player.deck.Add(c);
                player.ChangeMoney(-c.data.cost);
                // A new Card with the same level and data is merged; its level rises by one for
                // each MergeCards call that returns true.
                c = new Card(c.level, c.data);
                
                while(player.MergeCards(c))
                {
                    c.level++;
                }

                
            }
        }
    }

    /// <summary>
    /// Gathers the hand and deck, empties both and rebuilds them. The deck gets the strongest
    /// cards, up to player.level of them. The hand gets up to HAND_SIZE of the rest, by value. What
    /// remains goes back to the library, and the player receives its sell value.
    /// </summary>
    private void SelectTeam(Player player)
    {
        List<Card> team = new List<Card>(player.hand.cards);
        team.RemoveAll(x => x == null);
        team.AddRange(player.deck.cards);

        player.deck.ResetDeck();
        player.hand.ResetDeck();

        synergies = synergyLibrary.GetSynergies(team);

        sortingPlayer = player;
        // Sorting by level first means the highest-level card of each name is the one left
        // unflagged; later cards with the same name are marked as duplicates.
        team.Sort(SortLevel);

        Dictionary<string, int> duplicateCounter = new Dictionary<string, int>();
        for(int i=0; i<team.Count;++i)
        {
            if(duplicateCounter.ContainsKey(team[i].data.name))
            {
                duplicateCounter[team[i].data.name]++;
                team[i].isDuplicate = true;
            }
            else
            {
                duplicateCounter.Add(team[i].data.name, 1);
                team[i].isDuplicate = false;
            }
        }

        team.Sort(StrengthCards);

        int pos = 0;
        // At most player.level cards reach the deck; at level 4 with 6 cards, 4 are placed and pos
        // ends at 4.
        for(int i=0; i< player.level && pos < team.Count; ++i, ++pos)
        {
            player.deck.Add(team[pos]);
        }

        // The placed cards are removed, so the re-sort and the hand fill start at index 0.
        team.RemoveRange(0, pos);
        pos = 0;

        team.Sort(ValueCards);
        for(int i = 0; i < DeckController.HAND_SIZE && pos < team.Count; ++i, ++pos)
        {
            player.hand.Add(team[pos]);
        }

        // Every card left over is returned to the library and paid out at its SellValue.
        for(; pos < team.Count; ++pos)
        {
            library.ReturnCard(team[pos]);
            player.ChangeMoney(team[pos].SellValue());
        }
    }
}
