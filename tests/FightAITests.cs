/*
 * Drives AIController on players set up by TestScene and checks what each computer did with its
 * money, cards and draft items. Each test builds a fresh game, changes one player's state, calls
 * AI_UpdateDeck or AI_UpdateItems and then reads the results back from the Player objects and the
 * ItemController. Names turns a deck into sorted "name plus level" strings, so the checks do not
 * depend on the order the AI left cards in.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class FightAITests
{
    /// <summary>
    /// Looks a player up by its ID rather than its seat, so reordering the players list does not
    /// change which player a test gets.
    /// </summary>
    static Player Computer(int id)
    {
        return Scenes.playerController.players.Find(p => p.ID == id);
    }

    static string[] Names(Deck<Card> deck)
    {
        // A level-2 Squire becomes "Squire2"; sorting makes the result independent of the deck's
        // order.
        return deck.cards.Select(c => c.data.cardName + c.level).OrderBy(n => n).ToArray();
    }

    // A fresh level-1 player with an empty market: after the extra action it has no money left
    // to buy with, so money, experience and the market show exactly what the personality did.
    [Theory]
    [InlineData(AIController.Personality.LATE, 0, 3, 3, -2, 0, 0)]
    [InlineData(AIController.Personality.LATE, 0, 4, 0, 2, 0, 4)]
    [InlineData(AIController.Personality.HYPER, 0, 0, 0, -2, 0, 0)]
    [InlineData(AIController.Personality.HYPER, 0, 1, 0, -2, 0, 4)]
    [InlineData(AIController.Personality.AVERAGE, 0, 1, 0, -2, 1, 4)]
    [InlineData(AIController.Personality.AVERAGE, 2, 3, 3, -2, 2, 0)]
    [InlineData(AIController.Personality.AVERAGE, 2, 4, 0, 2, 3, 4)]
    [InlineData(AIController.Personality.SYNERGIST, 2, 4, 0, 2, 3, 4)]
    public void PersonalitySpendsLeftoverMoney(AIController.Personality personality, int rerolls, int money,
        int moneyAfter, int expAfter, int rerollsAfter, int marketAfter)
    {
        TestScene.Game(-1);
        Player p = Computer(5);
        p.personality = personality;
        p.rerollCount = rerolls;
        p.money = money;

        Scenes.aiController.AI_UpdateDeck();

        // All four values go into one assertion, so a failure shows the whole outcome at once. For
        // example, LATE with 3 money keeps all 3 and leaves the market empty, while with 4 money
        // it spends everything, ends at 2 experience and gets a market of 4.
        Assert.Equal(new[] { moneyAfter, expAfter, rerollsAfter, marketAfter },
            new[] { p.money, p.exp, p.rerollCount, p.market.Count });
        // With no money left after the action, nothing can have been bought into the deck or the
        // hand.
        Assert.Equal(0, p.deck.Count + p.hand.Count);
    }

    [Fact]
    public void ComputerBuysEveryAffordableMarketCard()
    {
        TestScene.Game(-1);
        Player p = Computer(4);
        p.personality = AIController.Personality.AVERAGE;
        foreach (string name in new[] { "Squire", "Champion", "Scout", "Dragon" })
        {
            p.market.Add(new Card(1, TestScene.Data(name)));
        }
        // With 2 money the computer ends with Scout and Squire and nothing left over, while
        // Champion and Dragon stay in the market.
        p.money = 2;

        Scenes.aiController.AI_UpdateDeck();

        Assert.Equal(0, p.money);
        // Deck and hand are joined because the test checks only what was bought, not where it was
        // put.
        Assert.Equal(new[] { "Scout1", "Squire1" }, Names(p.deck).Concat(Names(p.hand)).OrderBy(n => n));
        Assert.Equal(new[] { "Champion1", "Dragon1" }, Names(p.market));
    }

    [Fact]
    public void TeamTakesStrongestToDeckNextNineToHandAndSellsTheRest()
    {
        TestScene.Game(-1);
        Player p = Computer(1);
        p.level = 3;
        string[] strong = { "Archmage", "Champion", "Oracle" };
        string[] middle = { "Squire", "Archer", "Acolyte", "Scout", "Page", "Militia", "Novice", "Slinger", "Knight" };
        string[] weak = { "Ranger", "Mage" };
        // Weak cards go in first and strong ones last, so the result cannot come from the order of
        // the hand.
        foreach (string name in weak.Concat(middle).Concat(strong))
        {
            int level = strong.Contains(name) ? 3 : middle.Contains(name) ? 2 : 1;
            p.hand.Add(new Card(level, TestScene.Data(name)));
        }

        Scenes.aiController.AI_UpdateDeck();

        // The three level-3 cards form the deck and the nine level-2 cards stay in hand; the two
        // level-1 cards are the ones sold.
        Assert.Equal(strong.Select(n => n + 3).OrderBy(n => n), Names(p.deck));
        Assert.Equal(middle.Select(n => n + 2).OrderBy(n => n), Names(p.hand));
        Assert.Equal(5, p.money);   // Ranger 2 + Mage 3
    }

    [Fact]
    public void DraftStopsAtHumanAndResumesAfterHisSecondPick()
    {
        TestScene.Game(0);
        List<Player> players = Scenes.playerController.players;
        Player human = TestScene.Human;
        players.Remove(human);
        // Moves the human to seat 4 so that the draft reaches him partway through each list.
        players.Insert(4, human);
        ItemController items = Scenes.itemController;
        // Both drafts are emptied and refilled with eight money items, one per player: draft 1
        // pays 1 and draft 2 pays 10, so each player's money shows which drafts they have picked
        // from.
        items.itemDraft1.ResetDeck();
        items.itemDraft2.ResetDeck();
        for (int i = 0; i < 8; i++)
        {
            items.itemDraft1.Add(new DraftItem { contentType = DraftItem.Type.MONEY, money = 1 });
            items.itemDraft2.Add(new DraftItem { contentType = DraftItem.Type.MONEY, money = 10 });
        }

        Scenes.aiController.AI_UpdateItems(false, 1);

        // Seat 4 is second in draftList1 and sixth in draftList2.
        int[] before = { 0, 10, 0, 10, 0, 10, 1 + 10, 10 };
        Assert.Equal(before, players.Select(p => p.money).ToArray());

        // The human then makes his two picks, after which the computers carry on.
        items.Setup(human, 2, true);
        items.MoveToInventory();
        items.MoveToInventory();

        // Eight players each take one item from each eight-item draft, so both drafts run out and
        // everyone ends at 1 + 10 = 11.
        Assert.All(players, p => Assert.Equal(11, p.money));
        Assert.Empty(items.itemDraft1.cards);
        Assert.Empty(items.itemDraft2.cards);
    }
}
