/*
 * Tests stat arithmetic and scoring. It covers how Boost sums, scales and absorbs items, what a
 * card sells for and how much a boost adds to its score, and how AIScoreboard ranks players and
 * tallies each card's wins and losses. It also checks how the result screen turns a fight into
 * health loss, streaks and money. Boost's int fields are reached by reflection, so the sum and
 * scale checks cover every int stat without naming each one. Fighter supplies card data with known
 * per-star stats, so each score ratio can be worked out by hand.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModelScoreTests
{
    /// <summary>
    /// Every public int field of Boost. Flags, lists and the float global multiplier are excluded
    /// and checked separately.
    /// </summary>
    static readonly FieldInfo[] Stats = System.Array.FindAll(typeof(Boost).GetFields(), f => f.FieldType == typeof(int));

    static CardData Fighter()
    {
        CardData data = Model.NewData(3);
        // Each array holds the 1-, 2- and 3-star values. The tests use only the 1-star column.
        data.health = new[] { 500, 900, 1600 };
        data.damage = new[] { 50, 90, 160 };
        data.magic = new[] { 80, 144, 256 };
        data.defense = new[] { 40, 40, 40 };
        data.shield = new[] { 40, 40, 40 };
        data.score = new[] { 100, 200, 400 };
        return data;
    }

    [Fact]
    public void AddBoost_SumsEveryStatAndListAndKeepsTheLargerGlobalMultiplier()
    {
        ItemData banner = ScriptableObject.CreateInstance<ItemData>();
        // The multipliers 2, 3 and 1.5 let the test show that the larger value wins in either
        // order.
        Boost sum = new Boost { globalMultiplier = 2f };
        Boost other = new Boost { spellShield = true, globalMultiplier = 3f };
        sum.spawns.Add(Model.NewData(1));
        other.spawns.Add(Model.NewData(1));
        other.buffs.Add(banner);
        other.deathBuffs.Add(banner);
        for (int i = 0; i < Stats.Length; i++)
        {
            Stats[i].SetValue(sum, i + 1);
            Stats[i].SetValue(other, 100);
        }

        sum.AddBoost(other);
        sum.AddBoost(new Boost { globalMultiplier = 1.5f });

        for (int i = 0; i < Stats.Length; i++)
        {
            // Each stat becomes i + 1 + 100. Adding a fresh boost changes none of them.
            Assert.True(i + 101 == (int)Stats[i].GetValue(sum), Stats[i].Name);
        }
        Assert.True(sum.spellShield);
        Assert.Equal(2, sum.spawns.Count);
        Assert.Same(banner, Assert.Single(sum.buffs));
        Assert.Same(banner, Assert.Single(sum.deathBuffs));
        // Max of 2, 3 and 1.5. The multiplier is not summed.
        Assert.Equal(3f, sum.globalMultiplier);
    }

    [Fact]
    public void MultiplyBoost_RoundsHalvesToEvenAndLeavesListsAlone()
    {
        Boost boost = new Boost { spellShield = true, globalMultiplier = 2f };
        boost.spawns.Add(Model.NewData(1));
        foreach (FieldInfo stat in Stats)
        {
            stat.SetValue(boost, 5);
        }
        // Values chosen so that every product ends in .5 and shows the rounding direction.
        boost.health = 3;
        boost.damage = 7;

        boost.MultiplyBoost(0.5f);

        foreach (FieldInfo stat in Stats)
        {
            // Banker's rounding: 5 and 3 give 2.5 and 1.5, both rounding to 2; 7 gives 3.5, which
            // rounds to 4.
            int expected = stat.Name == "damage" ? 4 : 2;
            Assert.True(expected == (int)stat.GetValue(boost), stat.Name);
        }
        Assert.Single(boost.spawns);
        Assert.True(boost.spellShield);
        // Only int stats are scaled. The spawn list, shield flag and global multiplier keep their
        // values.
        Assert.Equal(2f, boost.globalMultiplier);
    }

    [Fact]
    public void AddItem_AddsTheItemsStatsAndQueuesItsDeathBoost()
    {
        ItemData banner = ScriptableObject.CreateInstance<ItemData>();
        banner.health = 50;
        ItemData item = ScriptableObject.CreateInstance<ItemData>();
        item.health = 40;
        item.mana = 30;
        item.healthRegeneration = 2;
        item.manaGeneration = 5;
        item.damage = 15;
        item.defense = 15;
        item.shield = 10;
        item.atkSpeed = 10;
        item.magic = 20;
        item.deathBoost = banner;
        // The starting health of 1 shows the item adds to the stat rather than replacing it.
        Boost boost = new Boost { health = 1 };

        boost.AddItem(item);

        Assert.Equal((41, 30, 2, 5, 15), (boost.health, boost.mana, boost.healthRegeneration, boost.manaGeneration, boost.damage));
        Assert.Equal((15, 10, 10, 20), (boost.defense, boost.shield, boost.atkSpeed, boost.magic));
        // The item's death boost goes into deathBuffs only, never into buffs.
        Assert.Same(banner, Assert.Single(boost.deathBuffs));
        Assert.Empty(boost.buffs);
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(2, 6)]
    [InlineData(3, 18)]
    public void SellValue_IsCostTwiceCostAndSixTimesCostByStars(int level, int value)
    {
        // For cost 3, one, two and three stars sell for 3, 6 and 18.
        Assert.Equal(value, new Card(level, Model.NewData(3)).SellValue());
    }

    [Theory]
    [InlineData("manaGeneration", 10, 1.5f)]
    [InlineData("magic", 50, 1.5f)]
    [InlineData("defense", 20, 1.5f)]
    [InlineData("shield", 20, 1.5f)]
    [InlineData("health", 100, 1.2f)]
    [InlineData("damage", 25, 1.5f)]
    public void GetBoostScoreMultiplier_IsTheRatioOfBoostedToBaseStrength(string stat, int value, float factor)
    {
        Boost boost = new Boost { globalMultiplier = 2f };
        // Only the named stat is set, so each case measures one stat's effect.
        typeof(Boost).GetField(stat).SetValue(boost, value);

        // At one star: health (500 + 100) / 500 = 1.2 and damage (50 + 25) / 50 = 1.5. The ratio
        // is then multiplied by the global multiplier of 2 and compared to 4 decimal places.
        Assert.Equal(2f * factor, new Card(1, Fighter()).GetBoostScoreMultiplier(boost), 4);
    }

    [Fact]
    public void GetBoostScoreFlat_GivesDuplicatesOnlyTheManaPart()
    {
        ItemData buff = ScriptableObject.CreateInstance<ItemData>();
        buff.damage = 10;
        // A duplicate is scored only on mana (the true case). The full score adds the spawn, the
        // buff and the disabled items.
        Boost boost = new Boost { mana = 50, magic = 25, disableItems = 1 };
        boost.spawns.Add(Fighter());
        boost.buffs.Add(buff);
        Card card = new Card(1, Fighter());

        // Mana: 50 / 100 * 80 magic * 1.25 * 10 = 500; spawn 100 / 2; buff 10 * 2 * 80 / 4; items 125.
        Assert.Equal(500, card.GetBoostScoreFlat(boost, 4, true));
        Assert.Equal(500 + 50 + 400 + 125, card.GetBoostScoreFlat(boost, 4, false));
    }

    [Fact]
    public void CollectScore_GivesEightPointsToFirstDownToOneAndSorts()
    {
        TestScene.Game(-1);
        AIScoreboard board = Scenes.aiScoreboard;
        // The board is set up in seat order, then scored with the list reversed, so the ranking
        // must follow the scoring order.
        List<Player> players = new List<Player>(Scenes.playerController.players);
        board.SetupPlayers(players);
        players.Reverse();

        board.CollectScore(players);

        Assert.Equal(8, board.playerTexts.Size());
        for (int i = 0; i < 8; i++)
        {
            Text[] row = board.playerTexts.GetItem(i).GetComponentsInChildren<Text>();
            // The first name scored gets 8 points and each later one gets one fewer, so the rows
            // list them in the scoring order.
            Assert.Equal((players[i].playerName, (8 - i).ToString()), (row[0].text, row[1].text));
        }
    }

    [Fact]
    public void CollectCardScore_CountsEveryWinAndLossFromTheFirstAppearance()
    {
        TestScene.Game(-1);
        AIScoreboard board = Scenes.aiScoreboard;
        Card knight = new Card(1, Model.Data("Knight"));
        Card archer = new Card(1, Model.Data("Archer"));
        Card mage = new Card(1, Model.Data("Mage"));

        board.CollectCardScore(Model.Deck(knight, archer, null), Model.Deck(mage, null));
        // The left deck is scored as winning: Knight +1 twice; Archer +1 then -1; Mage -1. Empty
        // slots add no rows.
        board.CollectCardScore(Model.Deck(knight), Model.Deck(archer));
        board.ShowCardScore();

        Dictionary<string, string> scores = new Dictionary<string, string>();
        for (int i = 0; i < board.cardScoreTemplates.Size(); i++)
        {
            Text[] row = board.cardScoreTemplates.GetItem(i).GetComponentsInChildren<Text>();
            scores[row[0].text] = row[1].text;
        }
        // A card gets a row the first time it appears, so Archer shows 0 rather than disappearing.
        Assert.Equal(new Dictionary<string, string> { ["Knight"] = "2", ["Archer"] = "0", ["Mage"] = "-1" }, scores);
    }

    [Theory]
    [InlineData(true, 50, -2, -3, 50, 43, 1, 3)]
    [InlineData(false, 0, 2, 0, 47, 0, 0, 1)]
    public void CalculateResults_WinnerDealsLevelAndSurvivorLossAndStreaksPay(bool leftWon, int winnerHealth,
        int leftStreak, int rightStreak, int leftHealth, int rightHealth, int leftMoney, int rightMoney)
    {
        TestScene.Game(0);
        // Both players are at level 4, which sets the level part of the loss.
        Player left = new Player(1, "AI 1") { level = 4, winStreak = leftStreak };
        Player right = new Player(2, "AI 2") { level = 4, winStreak = rightStreak };
        (leftWon ? left : right).health = winnerHealth;
        // Loss: level 4 gives 3, survivors (3 + 2 * 2) / 2 = 3 and (1 + 2) / 2 = 1; the item adds
        // nothing; 7 in all, halved to 3 when the winner has no health left.
        Deck<IShuffleable> survivors = new Deck<IShuffleable>();
        survivors.Add(new Card(2, Model.NewData(3)));
        survivors.Add(new Item(ScriptableObject.CreateInstance<ItemData>()));
        survivors.Add(new Card(1, Model.NewData(1)));

        // The left player is the first argument, and leftWon says which side's survivors are
        // counted.
        Scenes.fightingController.resultScreen.CalculateResults(left, right, leftWon, survivors, false);

        // The loser starts at 50 and loses 7, ending at 43, or 3 when halved, ending at 47. The
        // winner keeps the health set above.
        Assert.Equal((leftHealth, rightHealth), (left.health, right.health));
        Assert.Equal((leftMoney, rightMoney), (left.money, right.money));
        // The winner's streak restarts at 1 after losses, or grows by 1 after wins. The loser's
        // streak goes to -1 after wins, or falls by 1 after losses.
        Assert.Equal(leftWon ? (1, rightStreak - 1) : (-1, 1), (left.winStreak, right.winStreak));
    }
}
