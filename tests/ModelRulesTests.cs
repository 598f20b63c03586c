/*
 * Builds test data and checks the player and deck rules. The static Model class loads the game
 * data once, looks up or creates card data, wraps cards in decks and draft offers, and uses
 * reflection to reach the private per-cost pools. The tests cover experience and level thresholds,
 * win streaks, buying into a full hand, human and computer merges, Deck gap handling, DeckPool
 * returns, round payouts and the final place text. PlayerController.PLAYER_ID is static and must
 * be set before players are made, since it decides which seat counts as human.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Shared builders for the model tests.</summary>
public static class Model
{
    /// <summary>
    /// Loads the game data on first use and caches it in Scenes.data. Later calls, and any code
    /// that reads Scenes.data, share the same object.
    /// </summary>
    public static GameData Game => Scenes.data = Scenes.data ?? GameData.Load();

    public static CardData Data(string cardName)
    {
        // Returns the first card whose cardName matches, or null when none does.
        return System.Array.Find(Game.cards, c => c.cardName == cardName);
    }

    public static CardData NewData(int cost)
    {
        // A bare data object: only cost is set, and every stat is left at its default.
        CardData data = ScriptableObject.CreateInstance<CardData>();
        data.cost = cost;
        return data;
    }

    public static Deck<Card> Deck(params Card[] cards)
    {
        Deck<Card> deck = new Deck<Card>();
        // Nulls are kept as empty slots, not removed.
        deck.cards.AddRange(cards);
        return deck;
    }

    public static DraftItem Draft(CardData data)
    {
        // A card offer always carries a level-1 card.
        return new DraftItem { contentType = DraftItem.Type.CARD, card = new Card(1, data) };
    }

    /// <summary>The private pool list of one cost.</summary>
    public static List<CardData> Pool(DeckPool pool, int cost)
    {
        // The pool for a cost is a private field named "star" plus the cost. Reflection's GetField
        // returns null for an unknown cost, and the GetValue call then throws.
        FieldInfo field = typeof(DeckPool).GetField("star" + cost, BindingFlags.Instance | BindingFlags.NonPublic);
        return (List<CardData>)field.GetValue(pool);
    }

    public static DeckPool Pool(LibraryDeck library)
    {
        FieldInfo field = typeof(LibraryDeck).GetField("deckPool", BindingFlags.Instance | BindingFlags.NonPublic);
        return (DeckPool)field.GetValue(library);
    }
}

public class ModelRulesTests
{
    [Theory]
    [InlineData(1, 1, 0)]
    [InlineData(2, 2, 4)]
    [InlineData(74, 8, 999)]
    public void ChangeExp_RebuildsLevelFromThresholdsAndPadsOnlyTheHumanDeck(int change, int level, int nextExp)
    {
        // Must be set before the players are built so that seat 0 is treated as the human.
        PlayerController.PLAYER_ID = 0;
        Player human = new Player(0, "Player");
        Player ai = new Player(1, "AI 1");

        // Experience starts at -2, so the change lands on exp = change - 2.
        human.ChangeExp(change);
        ai.ChangeExp(change);

        // Worked values: a change of 1 leaves level 1 with next threshold 0; 2 gives level 2 with
        // next threshold 4; 74 reaches level 8 with next threshold 999.
        Assert.Equal((level, nextExp), (human.level, human.nextExp));
        Assert.Equal((level, nextExp), (ai.level, ai.nextExp));
        // Only the human's deck is padded with one empty slot per level. The computer's deck stays
        // empty.
        Assert.Equal(level, human.deck.Count);
        Assert.All(human.deck.cards, Assert.Null);
        Assert.Equal(0, ai.deck.Count);
    }

    [Fact]
    public void ChangeWinStreak_RestartsWhenTheDirectionChanges()
    {
        Player player = new Player(1, "AI 1");
        // Win and loss series restart at 1 or -1 on a change of direction. A change of 0 leaves
        // the streak as it is.
        int[] changes = { 1, 1, -1, -1, -1, 1, 0 };
        int[] streaks = { 1, 2, -1, -2, -3, 1, 1 };

        for (int i = 0; i < changes.Length; i++)
        {
            player.ChangeWinStreak(changes[i]);
            Assert.Equal(streaks[i], player.winStreak);
        }
    }

    [Fact]
    public void AddDraftItem_CardIntoAFullHandIsRefunded()
    {
        PlayerController.PLAYER_ID = 0;
        Player human = new Player(0, "Player");
        Player ai = new Player(1, "AI 1");
        // Nine cards fill both hands.
        for (int i = 0; i < 9; i++)
        {
            human.hand.Add(new Card(1, Model.NewData(1)));
            ai.hand.Add(new Card(1, Model.NewData(1)));
        }
        // Opens one gap in the human hand so the first purchase has somewhere to go.
        human.hand.cards[4] = null;
        CardData bought = Model.NewData(3);

        // The empty slot takes the card; after that the hand is full.
        human.AddDraftItem(Model.Draft(bought));
        Assert.Same(bought, human.hand.cards[4].data);
        // Money stays 0, so a card that finds a slot is not paid back.
        Assert.Equal(0, human.money);

        human.AddDraftItem(Model.Draft(bought));
        ai.AddDraftItem(Model.Draft(bought));

        // With no free slot, both players get the card's cost of 3 back and their hands stay at
        // nine.
        Assert.Equal(3, human.money);
        Assert.Equal(3, ai.money);
        Assert.Equal(9, human.hand.Count);
        Assert.Equal(9, ai.hand.Count);
        Assert.Single(human.hand.cards, c => c.data == bought);
        Assert.DoesNotContain(ai.hand.cards, c => c.data == bought);
    }

    [Fact]
    public void AddDraftItem_HumanMergeNullsSlotsRaisesTheThirdCopyAndChainsToThreeStars()
    {
        PlayerController.PLAYER_ID = 0;
        Player human = new Player(0, "Player");
        CardData knight = Model.NewData(2);
        // Two level-2 copies are already in the deck. With the level-1 copies placed in the hand
        // below, the purchase triggers two merges in a row.
        human.deck = Model.Deck(new Card(2, knight), new Card(2, knight));
        human.hand.FillDefault(9);
        human.hand.cards[0] = new Card(1, knight);
        human.hand.cards[3] = new Card(1, knight);

        // The new copy takes slot 1; the hand's three merge into slot 0 at two stars, which
        // then merges with the two in the deck, the deck's first raised to three stars.
        human.AddDraftItem(Model.Draft(knight));

        // The human's merge empties slots instead of removing them, so the deck keeps 2 entries
        // and the hand keeps 9.
        Assert.Equal(2, human.deck.Count);
        Assert.Equal(3, human.deck.cards[0].level);
        Assert.Null(human.deck.cards[1]);
        Assert.Equal(9, human.hand.Count);
        Assert.All(human.hand.cards, Assert.Null);
    }

    [Fact]
    public void AddDraftItem_ComputerMergeRemovesEntriesAndUsesHandCopiesFirst()
    {
        PlayerController.PLAYER_ID = 0;
        Player ai = new Player(1, "AI 1");
        CardData knight = Model.NewData(2);
        CardData archer = Model.NewData(1);
        Card inDeck = new Card(1, knight);
        ai.deck = Model.Deck(inDeck);
        // The computer has three level-1 knights in all: two in the hand and one in the deck. The
        // purchase adds a fourth.
        ai.hand = Model.Deck(new Card(1, knight), new Card(1, archer), new Card(1, knight));

        ai.AddDraftItem(Model.Draft(knight));

        // The two hand copies and the new one merge into one level-2 card at the first slot, and
        // that entry is removed. The deck copy is left at level 1.
        Assert.Equal(2, ai.hand.Count);
        Assert.Equal((knight, 2), (ai.hand.cards[0].data, ai.hand.cards[0].level));
        Assert.Same(archer, ai.hand.cards[1].data);
        Assert.Same(inDeck, Assert.Single(ai.deck.cards));
        Assert.Equal(1, inDeck.level);
    }

    [Fact]
    public void Deck_AddNullFillsTheFirstGapAndGetDuplicatesSkipsGaps()
    {
        CardData knight = Model.NewData(2);
        Card first = new Card(1, knight);
        Card added = new Card(1, knight);
        Deck<Card> deck = Model.Deck(first, null, new Card(2, knight), null);

        // The added card goes into the first gap, index 1, which is returned, and the later gap at
        // index 3 stays open.
        Assert.Equal(1, deck.AddNull(added));
        Assert.Same(added, deck.cards[1]);
        Assert.Null(deck.cards[3]);
        // Only the same data at the same level counts. Index 2 holds a level-2 copy and is left
        // out, and the empty slot is skipped.
        Assert.Equal(new[] { 0, 1 }, deck.GetDuplicates(new Card(1, knight)));

        deck.cards[3] = new Card(1, knight);
        // With no gap left, -1 is returned and the card is not appended, so the count stays 4.
        Assert.Equal(-1, deck.AddNull(new Card(1, knight)));
        Assert.Equal(4, deck.Count);
    }

    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 3)]
    [InlineData(3, 9)]
    public void DeckPool_ReturnCardGivesBackEveryCopyTheStarsTook(int level, int copies)
    {
        // An empty data array leaves every cost pool empty, so only returned cards show up.
        DeckPool pool = new DeckPool(new CardData[0]);
        CardData knight = Model.NewData(2);

        pool.ReturnCard(new Card(level, knight));

        // A card returns 3 to the power of (stars minus 1) copies: 1, 3 or 9. They go only into
        // the pool of its own cost.
        Assert.Equal(Enumerable.Repeat(knight, copies), Model.Pool(pool, 2));
        Assert.Empty(Model.Pool(pool, 1));
        Assert.Empty(Model.Pool(pool, 3));
    }

    [Fact]
    public void DeckPool_ReturnCardListPassesOverEmptySlots()
    {
        DeckPool pool = new DeckPool(new CardData[0]);
        CardData squire = Model.NewData(1);
        CardData sorcerer = Model.NewData(4);

        // The empty slots are skipped. The level-1 squire returns 1 copy and the level-2 sorcerer
        // returns 3.
        pool.ReturnCard(new List<Card> { new Card(1, squire), null, new Card(2, sorcerer), null });

        Assert.Equal(new[] { squire }, Model.Pool(pool, 1));
        Assert.Equal(3, Model.Pool(pool, 4).Count);
    }

    [Theory]
    [InlineData(2, 2)]
    [InlineData(9, 8)]
    [InlineData(30, 10)]
    public void AwardRoundGold_PaysGoldAndExpWithAHandBonusForComputersOnly(int round, int gold)
    {
        TestScene.Game(0);
        PlayerController controller = Scenes.playerController;
        // By seat; seat 0 is the human, whose full hand earns nothing.
        int[] handSizes = { 9, 2, 3, 5, 6, 8, 9, 0 };
        int[] bonus = { 0, 0, 1, 1, 2, 2, 3, 0 };
        foreach (Player player in controller.players)
        {
            player.hand = new Deck<Card>();
            player.hand.FillDefault(handSizes[player.ID]);
        }

        // Base gold follows the round (round 2 pays 2, round 9 pays 8) and is capped at 10 by
        // round 30.
        controller.AwardRoundGold(round);

        Assert.Equal(8, controller.players.Count);
        foreach (Player player in controller.players)
        {
            Assert.Equal(gold + bonus[player.ID], player.money);
            // Every seat ends at 0 experience and level 2, the same result ChangeExp(2) gives a
            // new player.
            Assert.Equal((0, 2), (player.exp, player.level));
        }
    }

    [Theory]
    [InlineData(0, -1, "1th place!\nAmazing!")]
    [InlineData(1, 0, "2nd place.\nNice")]
    [InlineData(1, 1, "3rd place.\nNice")]
    [InlineData(1, -1, "AI has won")]
    [InlineData(3, 0, "4th place.\nNice")]
    [InlineData(2, 4, "7th place.\nToo bad")]
    public void GoToMainScene_ShowsTheHumansPlace(int computersAlive, int humanInGraveyard, string text)
    {
        TestScene.Game(0);
        PlayerController controller = Scenes.playerController;
        Player human = TestScene.Human;
        List<Player> computers = controller.players.Where(p => p != human).OrderBy(p => p.ID).ToList();
        // With no computer left, the human is the only one alive; otherwise the first
        // computersAlive computers by ID survive.
        controller.players = computersAlive == 0 ? new List<Player> { human } : computers.Take(computersAlive).ToList();
        List<Player> dead = computers.Skip(computersAlive).ToList();
        if (humanInGraveyard >= 0)
        {
            // The human is placed among the dead at the given index. A negative index keeps the
            // human out of both lists, which is the "AI has won" case.
            dead.Insert(humanInGraveyard, human);
        }
        // Health holds minus the round of death; the latest death, lowest, sorts first.
        for (int i = 0; i < dead.Count; i++)
        {
            dead[i].health = i - 20;
        }
        // Reversed, so the graveyard holds the earliest death first.
        controller.graveyard = dead.AsEnumerable().Reverse().ToList();

        controller.GoToMainScene();

        Assert.True(controller.victoryScreen.activeSelf);
        // Place is the survivors plus the human's rank among the dead plus one. For example, 2
        // alive and 4 later deaths make 7th, and a lone survivor reads "1th".
        Assert.Equal(text, controller.victoryText.text);
    }
}
