/*
 * Runs whole fights through FightingController on computer players and lets Engine process the
 * frames until nothing is pending. GiveDeck replaces a player's deck and clears the inventory, so
 * items and cards from an earlier fight or test do not leak in. The checks read fight state,
 * Engine.exceptions and, through reflection, the private score table of AIScoreboard.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class FightControllerTests
{
    static List<Player> Computers()
    {
        // Every player except the human's fixed ID, in seat order.
        return Scenes.playerController.players.FindAll(p => p.ID != PlayerController.PLAYER_ID);
    }

    static void GiveDeck(Player player, int level, params string[] names)
    {
        // Clearing the inventory as well keeps item bonuses out of fights that only set up cards.
        player.deck.ResetDeck();
        player.inventory.ResetDeck();
        foreach (string name in names)
        {
            player.deck.Add(new Card(level, TestScene.Data(name)));
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NextFightStartsWithEmptySeatsWhereNoCardIsDrawn(bool testMode)
    {
        TestScene.Game(-1);
        List<Player> ai = Computers();
        FightingController fight = Scenes.aiFightingControllers[0];
        GiveDeck(ai[0], 3, "Champion", "Titan");
        GiveDeck(ai[1], 1, "Squire", "Scout");
        fight.AI_Setup(ai[0], ai[1]);
        Engine.RunUntilIdle();
        // The first fight leaves a live fighter in the left bottom seat, which the second fight
        // must not reuse.
        Assert.False(fight.running);
        Assert.True(fight.leftBot.IsAlive());

        GiveDeck(ai[0], 1, "Squire");
        // Each side now has a single card, so the bottom seats receive no card.
        GiveDeck(ai[1], 3, "Champion");
        if (testMode)
        {
            fight.Test_Setup(ai[0], ai[1], new Boost(), true);
        }
        else
        {
            fight.AI_Setup(ai[0], ai[1]);
        }
        Engine.RunUntilIdle();

        Assert.Empty(Engine.exceptions);
        Assert.False(fight.running);
        // Both bottom seats must start empty at zero health, not carry over the fighter from the
        // first fight.
        Assert.Equal(0, fight.leftBot.health);
        Assert.Equal(0, fight.rightBot.health);
        Assert.Equal("Squire", fight.leftTop.cardData.data.cardName);
    }

    [Fact]
    public void StalemateComputerFightGivesUpTheFrame()
    {
        TestScene.Game(-1);
        List<Player> ai = Computers();
        FightingController fight = Scenes.aiFightingControllers[0];
        // Each fighter heals fully at every turn, so neither side can die.
        ItemData regeneration = ScriptableObject.CreateInstance<ItemData>();
        regeneration.healthRegeneration = 10000;
        GiveDeck(ai[0], 1, "Squire");
        GiveDeck(ai[1], 1, "Squire");
        ai[0].inventory.Add(new Item(regeneration));
        ai[1].inventory.Add(new Item(regeneration));

        // A fight that never gave up the frame would never return here.
        Assert.True(Task.Run(() => fight.AI_Setup(ai[0], ai[1])).Wait(5000));
        // The fight is expected to still be unfinished after these frames.
        Engine.RunUntilIdle(10, 10);

        Assert.Empty(Engine.exceptions);
        // Neither side dies, so the fight stays running instead of ending.
        Assert.True(fight.running);
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(0)]
    public void SettledComputerFightRecordsCardScores(int human)
    {
        TestScene.Game(human);
        List<Player> ai = Computers();
        // Two red cards give the winner a synergy, which the scoreboard counts as well.
        GiveDeck(ai[0], 3, "Champion", "Phoenix");
        GiveDeck(ai[1], 1, "Squire");
        int health = ai[1].health;

        Scenes.aiFightingControllers[1].AI_Setup(ai[0], ai[1]);
        Engine.RunUntilIdle();

        Assert.Empty(Engine.exceptions);
        Assert.True(ai[1].health < health);
        if (human == -1)
        {
            // cardScores is private, so it is read through reflection.
            var scores = (Dictionary<CardData, int>)typeof(AIScoreboard)
                .GetField("cardScores", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Scenes.aiScoreboard);
            // Each card of the winning deck scores +1 and the losing Squire scores -1.
            Assert.Equal(1, scores[TestScene.Data("Champion")]);
            Assert.Equal(1, scores[TestScene.Data("Phoenix")]);
            Assert.Equal(-1, scores[TestScene.Data("Squire")]);
        }
        else
        {
            // With a human seated there is no scoreboard; the stub's bool conversion is false for
            // a null or destroyed object.
            Assert.False(Scenes.aiScoreboard);
        }
    }
}
