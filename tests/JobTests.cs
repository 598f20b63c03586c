/*
 * Each test drives the card auto-battler through its scripted host and checks both the text the
 * screen shows and the game state underneath. A test first resets the scene with TestScene.Game or
 * TestScene.Menu. It then sends typed commands such as click, dclick, drag, press, moveto, release
 * and hover through TestScene.Run, which returns the screen text that Assert.Contains searches.
 * The game's state is read through the shared Scenes controllers and the Player objects, and some
 * fields are set directly to reach a case quickly. Copy-counting helpers read the library's
 * private pool through reflection, so tests can check that sold, dead or leftover cards put their
 * copies back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job in shared/JOBS.md, started as the example host starts it: its scenes and
/// typed commands, or the very calls its buttons make.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Read again on every use, so it always gives the controller of the game the current test has
    /// set up.
    /// </summary>
    static PlayerController Game => Scenes.playerController;

    /// <summary>From the main screen through the start picks to the market.</summary>
    static Player ToMarket(int seed = 1)
    {
        // The seed is passed to the game, so a given test sees the same start picks and market
        // each time it runs.
        TestScene.Game(0, seed);
        // From the main screen, Continue opens the start picks and ToDeck leaves them for the
        // market; the player returned is the human seat.
        TestScene.Run("click Continue");
        TestScene.Run("click ToDeck");
        return TestScene.Human;
    }

    static string Text(string address)
    {
        // Throws if the address finds no object or the object has no Text component; callers use
        // it only for labels they expect to be shown.
        return Host.Find(address).GetComponent<Text>().text;
    }

    static bool Shown(string address)
    {
        // Host.Find reports a missing address by throwing ArgumentException, so that exception
        // means the object is not shown.
        try
        {
            return Host.Find(address) != null;
        }
        catch (System.ArgumentException)
        {
            return false;
        }
    }

    /// <summary>Copies of the card data in the library's pool.</summary>
    static int PoolCopies(CardData data)
    {
        // Reads the private deckPool of the library and then its private list for the card's cost,
        // named "star" followed by the cost. A cost of 2 reads the field star2. If a field is
        // renamed, GetField returns null and the call throws.
        object pool = typeof(LibraryDeck).GetField("deckPool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Scenes.library);
        var list = (List<CardData>)typeof(DeckPool).GetField("star" + data.cost, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pool);
        // Counts entries that are the same CardData, so the count is of copies of this one card,
        // not of every card at that cost.
        return list.FindAll(c => c == data).Count;
    }

    /// <summary>Copies of the card data in the pool and in every player's lineup, hand and market.</summary>
    static int AllCopies(CardData data)
    {
        // Builds on the pool count, so pool, lineups, hands and markets together give one total to
        // compare before and after a move.
        int copies = PoolCopies(data);
        foreach (Player p in Game.players)
        {
            foreach (Card c in p.deck.cards.Concat(p.hand.cards).Concat(p.market.cards))
            {
                // A level 1 card counts as one copy, level 2 as three and any other level as nine,
                // so one two-star card adds 3. Empty slots are null and add nothing.
                copies += c != null && c.data == data ? (c.level == 1 ? 1 : c.level == 2 ? 3 : 9) : 0;
            }
        }
        return copies;
    }

    [Fact]
    public void Job01_PlayStartsAGameWithAHumanSeat()
    {
        TestScene.Menu();
        // Play goes straight from the menu to round 1 with eight seats and eight entries in the
        // player list.
        string screen = TestScene.Run("click Play");
        Assert.Equal(8, Game.players.Count);
        Assert.Equal(8, Game.playerTemplateList.Size());
        Assert.Contains("RoundText: ROUND:  1", screen);
        Assert.Contains("nameText: Player", screen);
    }

    [Fact]
    public void Job02_RoundFlowPaysAndPicksTheScreen()
    {
        TestScene.Game(0);
        TestScene.Run("click Continue");
        Player human = TestScene.Human;
        // After the first Continue the human has 2 money and is at level 2, and the start-pick
        // screen is open.
        Assert.Equal(2, human.money);
        Assert.Equal(2, human.level);
        Assert.True(Scenes.startController.sceneObject.activeSelf);
        TestScene.Run("click ToDeck");
        Assert.True(Scenes.deckController.sceneObject.activeSelf);
        // The first Fight opens the fight screen and the second runs the fight; Continue then
        // returns to the game screen.
        TestScene.Run("click Fight");
        TestScene.Run("click Fight");
        TestScene.Run("click Continue");
        Assert.True(Game.sceneObject.activeSelf);
        // Players are listed with health not rising down the list, so the list is sorted by
        // health, highest first.
        for (int i = 1; i < Game.players.Count; i++)
        {
            Assert.True(Game.players[i - 1].health >= Game.players[i].health);
        }
        TestScene.Run("click Continue");
        Assert.Equal(2, Game.round);
        Assert.True(Scenes.deckController.sceneObject.activeSelf);
        // Setting round 3 and going back to the main scene makes the next Continue open the item
        // screen in place of the market.
        Game.round = 3;
        Game.GoToMainScene();
        TestScene.Run("click Continue");
        Assert.True(Scenes.itemController.sceneObject.activeSelf);
    }

    [Fact]
    public void Job03_StartPicksReachThePlayers()
    {
        TestScene.Game(0);
        string screen = TestScene.Run("click Continue");
        // In the screen text, "[x]" marks the selected pick and "[ ]" an unselected one, so the
        // first card and item start selected.
        Assert.Contains("CardPicks/CardPick.0[x]", screen);
        Assert.Contains("ItemPicks/ItemPick.0[x]", screen);
        var cards = Scenes.startController.cardSelection.cards;
        Assert.Equal(3, cards.Count);
        // The three offered cards are all different cards, and every one of them costs 2.
        Assert.Equal(3, new HashSet<CardData>(cards.ConvertAll(d => d.card.data)).Count);
        Assert.True(cards.TrueForAll(d => d.card.data.cost == 2));
        // Picking the third card moves the selection mark off the first one and shows that card's
        // name.
        screen = TestScene.Run("click CardPicks/CardPick.2");
        Assert.Contains("CardPicks/CardPick.0[ ]", screen);
        Assert.Contains("nameText: " + cards[2].card.data.cardName, screen);
        TestScene.Run("click ItemPicks/ItemPick.1");
        TestScene.Run("click ToDeck");
        Player human = TestScene.Human;
        Assert.Contains(human.hand.cards, c => c != null && c.data == cards[2].card.data);
        // Checks identity, not just equal data: the picked item object itself goes into the first
        // inventory slot.
        Assert.Same(Scenes.startController.itemSelection.cards[1].item, human.inventory.cards[0]);
        // Each computer player also gets a start card of cost 2 in its first lineup slot and
        // exactly one item.
        foreach (Player ai in Game.players.FindAll(p => p != human))
        {
            Assert.Equal(2, ai.deck.cards[0].data.cost);
            Assert.Single(ai.inventory.cards);
        }
    }

    [Fact]
    public void Job04_ItemDraftAroundTheHuman()
    {
        TestScene.Game(0);
        // The human is given an item before the draft, and round 3 makes Continue open the item
        // draft.
        TestScene.Human.inventory.Add(new Item(TestScene.Item("Sword")));
        Game.round = 3;
        TestScene.Run("click Continue");
        ItemController items = Scenes.itemController;
        int seat = Game.players.IndexOf(TestScene.Human);
        // The computer players before the human in each order have picked.
        Assert.Equal(9 - System.Array.IndexOf(ItemController.draftList1, seat), items.itemDraft1.Count);
        Assert.Equal(9 - System.Array.IndexOf(ItemController.draftList2, seat), items.itemDraft2.Count);
        // Pick is hidden until an offer is selected, and selecting one shows it.
        Assert.False(Shown("Pick"));
        TestScene.Run("click DraftOffers/DraftOffer.0");
        Assert.True(Shown("Pick"));
        TestScene.Run("click Pick");
        // The second pick comes from the other draft list, since each seat takes one offer from
        // each.
        TestScene.Run("click DraftOffers/DraftOffer.0");
        TestScene.Run("click Pick");
        // Every seat has taken one offer from each list.
        Assert.Equal(1, items.itemDraft1.Count);
        Assert.Equal(1, items.itemDraft2.Count);
        Assert.True(Shown("ToMarket"));
        // Clicking an owned item clears the current offer selection, which hides Pick again.
        TestScene.Run("click DraftItems/OwnedItem");
        Assert.False(Shown("Pick"));
        // A card offer nobody picked goes back to the pool when the screen is left.
        Card leftover = new Card(1, Scenes.library.GetCostCard(2));
        items.itemDraft1.cards[0] = new DraftItem { card = leftover };
        // Counted before leaving: draft offers are not part of AllCopies, so the level 1 leftover
        // adds exactly 1 once it is back in the pool.
        int copies = AllCopies(leftover.data);
        TestScene.Run("click ToMarket");
        Assert.True(Scenes.deckController.sceneObject.activeSelf);
        Assert.Equal(copies + 1, AllCopies(leftover.data));
    }

    [Fact]
    public void Job05_BuyingMovesTheCardToTheHand()
    {
        // Money is set by hand so the buys below do not depend on what the start gave.
        Player human = ToMarket();
        human.money = 10;
        Card first = human.market.cards[0];
        // A double click buys the card: the price is taken, the market slot becomes null and the
        // same Card object is in the hand.
        TestScene.Run("dclick Market/MarketSlot.0/MarketCard");
        Assert.Equal(10 - first.data.cost, human.money);
        Assert.Null(human.market.cards[0]);
        Assert.Contains(first, human.hand.cards);
        Card second = human.market.cards[1];
        // Dragging onto BuyZone is the second way to buy, and the bought card's name shows in the
        // hand slot it went to.
        string screen = TestScene.Run("drag Market/MarketSlot.1/MarketCard BuyZone");
        Assert.Contains("Hand/HandSlot." + human.hand.cards.IndexOf(second) + "/Card: card " + second.data.cardName, screen);
        Card third = human.market.cards[2];
        human.money = 0;
        // With no money the buy is refused and the card stays in its market slot.
        TestScene.Run("dclick Market/MarketSlot.2/MarketCard");
        Assert.Same(third, human.market.cards[2]);
        // With money equal to the price the buy goes through and leaves exactly 0.
        human.money = third.data.cost;
        TestScene.Run("dclick Market/MarketSlot.2/MarketCard");
        Assert.Equal(0, human.money);
        Assert.Contains(third, human.hand.cards);
        // A full hand refuses the buy and keeps the money.
        while (human.hand.AddNull(new Card(1, TestScene.Data("Squire"))) >= 0) { }
        human.money = 10;
        TestScene.Run("dclick Market/MarketSlot.3/MarketCard");
        Assert.Equal(10, human.money);
        Assert.NotNull(human.market.cards[3]);
    }

    [Fact]
    public void Job06_ThreeCopiesMergeUpToThreeStars()
    {
        TestScene.Game(0);
        Player human = TestScene.Human;
        CardData knight = TestScene.Data("Knight");
        human.money = 10;
        // The hand holds two two-star and two one-star Knights, and the market's first slot holds
        // a third one-star Knight.
        human.hand.cards[0] = new Card(2, knight);
        human.hand.cards[1] = new Card(2, knight);
        human.hand.cards[2] = new Card(1, knight);
        human.hand.cards[3] = new Card(1, knight);
        // Three empty slots fill out the market next to the Knight, and the lock keeps this market
        // from being replaced when Continue opens the screen.
        human.market.cards.AddRange(new[] { new Card(1, knight), null, null, null });
        human.lockMarket = true;
        Game.round = 1;
        TestScene.Run("click Continue");
        // Buying the Knight makes three one-stars, which merge into a two-star; with the two
        // two-stars that makes three, which merge into a three-star.
        string screen = TestScene.Run("dclick Market/MarketSlot.0/MarketCard");
        List<Card> knights = human.hand.cards.FindAll(c => c != null);
        // Only one card is left in the hand after both merges, and no one-star or two-star Knight
        // is shown.
        Assert.Single(knights);
        Assert.Equal(3, knights[0].level);
        Assert.Contains("card Knight 3 star", screen);
        Assert.DoesNotContain("card Knight 2 star", screen);
        Assert.DoesNotContain("card Knight 1 star", screen);
    }

    [Fact]
    public void Job07_DraggingSwapsLineupAndHand()
    {
        Player human = ToMarket();
        // The start pick is in the first hand slot, and the card bought next goes into the second.
        Card picked = human.hand.cards[0];
        human.money = 10;
        TestScene.Run("dclick Market/MarketSlot.0/MarketCard");
        Card bought = human.hand.cards[1];
        // Dragging to an empty lineup slot moves the card and leaves its hand slot null.
        TestScene.Run("drag Hand/HandSlot.0/Card Lineup/LineupSlot.0");
        Assert.Same(picked, human.deck.cards[0]);
        Assert.Null(human.hand.cards[0]);
        // Dragging onto a taken lineup slot swaps the two cards, so the card that was in the
        // lineup moves to the hand slot the new card came from.
        string screen = TestScene.Run("drag Hand/HandSlot.1/Card Lineup/LineupSlot.0");
        Assert.Same(bought, human.deck.cards[0]);
        Assert.Same(picked, human.hand.cards[1]);
        Assert.Contains("Lineup/LineupSlot.0/Card: card " + bought.data.cardName, screen);
        Assert.Contains("Hand/HandSlot.1/Card: card " + picked.data.cardName, screen);
        // A lineup card gives the synergy panel an entry that names the card's team.
        Assert.Contains("SynergyEntry.0/synergyName: ", screen);
        Assert.Contains(bought.data.team.ToString(), screen);
    }

    [Fact]
    public void Job08_SellingPaysAndReturnsCopies()
    {
        TestScene.Game(0);
        Player human = TestScene.Human;
        Card card = human.hand.cards[0] = new Card(2, TestScene.Data("Knight"));
        // The Squire in the lineup gives a lineup card to sell later in this test.
        human.deck.cards[0] = new Card(1, TestScene.Data("Squire"));
        Game.round = 1;
        TestScene.Run("click Continue");
        int money = human.money, copies = PoolCopies(card.data);
        // Press, move to SellZone and release is the drag done one step at a time, so the price
        // shown while over the zone can be checked before the sale.
        TestScene.Run("press Hand/HandSlot.0/Card");
        string screen = TestScene.Run("moveto SellZone");
        Assert.Contains("SellText: SELL for " + card.SellValue() + "G", screen);
        screen = TestScene.Run("release");
        Assert.Equal(money + card.SellValue(), human.money);
        Assert.Null(human.hand.cards[0]);
        // A two-star card sold puts three copies back, matching the weights AllCopies uses.
        Assert.Equal(copies + 3, PoolCopies(card.data));
        Assert.DoesNotContain("Hand/HandSlot.0/Card", screen);
        // A lineup card sold takes its synergy entry with it.
        screen = TestScene.Run("drag Lineup/LineupSlot.0/Card SellZone");
        Assert.Null(human.deck.cards[0]);
        Assert.DoesNotContain("SynergyEntry", screen);
    }

    [Fact]
    public void Job09_RerollLevelLockAndOdds()
    {
        Player human = ToMarket();
        human.money = 2;
        // With 2 money, Level changes neither money nor level.
        TestScene.Run("click Level");
        Assert.Equal(2, human.money);
        Assert.Equal(2, human.level);
        human.money = 20;
        List<Card> market = new List<Card>(human.market.cards);
        // A reroll costs 1, 20 to 19, and replaces every card in the market.
        TestScene.Run("click Reroll");
        Assert.Equal(19, human.money);
        Assert.DoesNotContain(human.market.cards, market.Contains);
        // Leveling costs 3, 19 to 16, raises the level to 3, and gives three lineup slots.
        TestScene.Run("click Level");
        Assert.Equal(16, human.money);
        Assert.Equal(3, human.level);
        Assert.Equal(3, Scenes.deckController.deckTemplateList.Size());
        string screen = TestScene.Run("click Odds");
        Assert.Contains("OddsRow1/level: Level 3", screen);
        // At level 3 the odds row shows 75% for cost 1 and 25% for cost 2.
        Assert.Contains("OddsRow1/cost1: 75%", screen);
        Assert.Contains("OddsRow1/cost2: 25%", screen);
        Assert.DoesNotContain("OddsRow", TestScene.Run("click CloseOdds"));
        // While locked, a reroll takes no money, and the same market comes back after the round.
        screen = TestScene.Run("click Lock");
        Assert.Contains("Locked: MARKET LOCKED", screen);
        market = new List<Card>(human.market.cards);
        TestScene.Run("click Reroll");
        Assert.Equal(16, human.money);
        TestScene.Run("click Fight");
        TestScene.Run("click Fight");
        TestScene.Run("click Continue");
        TestScene.Run("click Continue");
        Assert.Equal(market, human.market.cards);
        // The lock lasts one round and is off again once the locked market has come back.
        Assert.False(human.lockMarket);
    }

    [Fact]
    public void Job10_CardInfoShowsBoostedStatsAndDescriptions()
    {
        TestScene.Game(0);
        Player human = TestScene.Human;
        CardData knight = TestScene.Data("Knight");
        // The exp is given before the two cards go into the lineup, and the Knight and the Squire
        // together meet the team's first synergy threshold.
        human.ChangeExp(2);
        human.deck.cards[0] = new Card(1, knight);
        human.deck.cards[1] = new Card(1, TestScene.Data("Squire"));
        Game.round = 1;
        TestScene.Run("click Continue");
        string screen = TestScene.Run("hover Lineup/LineupSlot.0/Card");
        // The shown damage is the card's first damage value plus the damage from the team's first
        // boost.
        int damage = knight.damage[0] + Scenes.data.synergyLibrary.teamBoosts[(int)knight.team].boost[0].boost.damage;
        Assert.Contains("cardName: Knight", screen);
        Assert.Contains("damage: " + damage + " Dmg", screen);
        screen = TestScene.Run("click spellIcon");
        // The spell description shows the card's first magic value where "%D" stands in the text.
        Assert.Contains("spellDescText: " + knight.spell.description.Replace("%D", knight.magic[0].ToString()), screen);
        // Clicking team or school on the card info reuses the description text for the tooltip of
        // that synergy.
        screen = TestScene.Run("click CardInfo/team");
        Assert.Contains("spellDescText: " + Scenes.data.synergyLibrary.teamBoosts[(int)knight.team].tooltip, screen);
        screen = TestScene.Run("click CardInfo/school");
        Assert.Contains("spellDescText: " + Scenes.data.synergyLibrary.schoolBoosts[(int)knight.school].tooltip, screen);
    }

    [Fact]
    public void Job11_SynergyPanelEntriesColoursAndTooltip()
    {
        TestScene.Game(0);
        Player human = TestScene.Human;
        human.ChangeExp(2);
        human.deck.cards[0] = new Card(1, TestScene.Data("Knight"));
        human.deck.cards[1] = new Card(1, TestScene.Data("Squire"));
        Game.round = 1;
        string screen = TestScene.Run("click Continue");
        Team team = TestScene.Data("Knight").team;
        Assert.Contains("SynergyEntry.0/synergyName: " + team, screen);
        // Both lineup cards count toward the Knight's team, so the count is 2.
        Assert.Contains("SynergyEntry.0/count: 2", screen);
        SynergyEntry entry = Host.Find("MarketSynergy/Synergies/SynergyEntry.0").GetComponent<SynergyEntry>();
        // A met synergy is shown with an orange tint and an unmet one in white, both at 0.4 alpha.
        Assert.Equal(new Color(0.8f, 0.5f, 0.2f, 0.4f), entry.background.color);
        SynergyEntry unmet = Host.Find("MarketSynergy/Synergies/SynergyEntry.1").GetComponent<SynergyEntry>();
        Assert.Equal(new Color(1, 1, 1, 0.4f), unmet.background.color);
        screen = TestScene.Run("click MarketSynergy/Synergies/SynergyEntry.0");
        Assert.Contains("TooltipText: " + Scenes.data.synergyLibrary.teamBoosts[(int)team].tooltip, screen);
        // Hide closes the tooltip the entry click opened.
        screen = TestScene.Run("click Hide");
        Assert.DoesNotContain("TooltipText", screen);
    }

    [Fact]
    public void Job12_TheHumansFightIsAnimatedAndSettled()
    {
        Player human = ToMarket();
        Item sword = new Item(TestScene.Item("Sword"));
        human.inventory.Add(sword);
        CardData knight = TestScene.Data("Knight");
        human.deck.cards[0] = new Card(1, knight);
        human.deck.cards[1] = new Card(1, TestScene.Data("Squire"));
        // The first Fight shows the opponent, named in the animator's right label; the second runs
        // the animated fight.
        TestScene.Run("click Fight");
        Player other = Game.players.Find(p => p.playerName == Scenes.fightingController.animator.rightPlayerName.text);
        int humanHealth = human.health, otherHealth = other.health;
        // The animator has one life marker for each card in the human's lineup.
        Assert.Equal(human.deck.Count, Scenes.fightingController.animator.leftTeamLife.lifeIndicators.Size());
        int start = Engine.frameCount;
        string screen = TestScene.Run("click Fight");
        // An animated fight runs over many frames, more than 60 here.
        Assert.True(Engine.frameCount - start > 60);
        // Both fighters carry the team's synergy boost; one of them the player's item.
        FightingController fight = Scenes.fightingController;
        int boost = Scenes.data.synergyLibrary.teamBoosts[(int)knight.team].boost[0].boost.damage;
        Assert.Equal(new[] { boost, boost }, new[] { fight.leftTop.synergyBoost.damage, fight.leftBot.synergyBoost.damage });
        Assert.True(fight.leftTop.items.Contains(sword) || fight.leftBot.items.Contains(sword));
        Assert.Contains("resLeftName: Player", screen);
        // Whichever side lost health, the loss has to be above 0 and be shown as "- loss".
        int loss = human.health < humanHealth ? humanHealth - human.health : otherHealth - other.health;
        Assert.True(loss > 0);
        Assert.Contains(": - " + loss, screen);
        Assert.Contains("resLeftStreakMoney: + ", screen);
        screen = TestScene.Run("click Continue");
        Assert.Contains("RoundText: ROUND:  2", screen);
    }

    [Fact]
    public void Job13_ComputerFightsChangeHealthAndStreaks()
    {
        // After one Continue every seat has fought once: four winners keep 50 health and have a
        // streak of 1, and four losers are below 50 with a streak of -1.
        TestScene.Game(-1);
        TestScene.Run("click Continue");
        List<Player> players = Game.players;
        Assert.Equal(4, players.FindAll(p => p.winStreak == 1).Count);
        Assert.Equal(4, players.FindAll(p => p.winStreak == -1).Count);
        Assert.True(players.FindAll(p => p.winStreak == -1).TrueForAll(p => p.health < 50));
        Assert.True(players.FindAll(p => p.winStreak == 1).TrueForAll(p => p.health == 50));
        // With seven left, the odd player out fights a ghost with health 0 in the last fight.
        players[0].health = 0;
        Game.GoToMainScene();
        TestScene.Run("click Continue");
        // The right player of the fourth fight is private, so it is read through reflection.
        Player ghost = (Player)typeof(FightingController).GetField("playerRight", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Scenes.aiFightingControllers[3]);
        Assert.Equal("GHOST", ghost.playerName);
        Assert.True(ghost.health <= 0);
    }

    [Fact]
    public void Job14_ComputerTurnsBuildTeams()
    {
        TestScene.Game(-1);
        // Six Continues play six rounds with no human input.
        for (int i = 0; i < 6; i++)
        {
            TestScene.Run("click Continue");
        }
        foreach (Player p in Game.players)
        {
            // Every computer lineup has no empty slot and holds from one card up to its level, and
            // every hand holds at most nine cards.
            Assert.InRange(p.deck.Count, 1, p.level);
            Assert.True(p.hand.Count <= 9);
            Assert.DoesNotContain(null, p.deck.cards);
        }
        // At least one player has merged cards into a higher level.
        Assert.Contains(Game.players, p => p.deck.cards.Exists(c => c.level > 1) || p.hand.cards.Exists(c => c.level > 1));
        // Six rounds pay 12 exp; a higher level needs exp bought.
        Assert.Contains(Game.players, p => p.exp > 10);
    }

    [Fact]
    public void Job15_PlayerListAndPanel()
    {
        // At the start the human's lineup and hand are empty slots, which the panel passes over to
        // show the rest in place of the computer player's shown before.
        TestScene.Game(0);
        // The first computer player's panel is opened and then closed, so the human's panel below
        // opens after another player's panel was shown.
        TestScene.Run("click PlayerList/PlayerEntry." + Game.players.FindIndex(p => p.ID != 0));
        TestScene.Run("click Close");
        string screen = TestScene.Run("click PlayerList/PlayerEntry." + Game.players.IndexOf(TestScene.Human));
        // The human's panel shows no personality, and the goodTeam mark is off.
        Assert.DoesNotContain("personality: ", screen);
        Assert.False(Scenes.playerPanel.goodTeam.enabled);

        // After a round the computer players have built lineups for the panel to show.
        ToMarket();
        TestScene.Run("click Fight");
        TestScene.Run("click Fight");
        TestScene.Run("click Continue");
        int index = Game.players.FindIndex(p => p.ID != 0);
        Player ai = Game.players[index];
        screen = TestScene.Run("click PlayerList/PlayerEntry." + index);
        Assert.Contains("playerName: " + ai.playerName, screen);
        Assert.Contains("HP: " + ai.health, screen);
        Assert.Contains("personality: " + ai.personality, screen);
        // The streak count is shown without its sign, so a loss streak of -2 shows as 2.
        Assert.Equal(System.Math.Abs(ai.winStreak).ToString(), Text("Panel/winStreakCount"));
        // The panel makes one child for each filled lineup slot and one for each item.
        Assert.Equal(ai.deck.cards.FindAll(c => c != null).Count, Scenes.playerPanel.deckParent.childCount);
        Assert.Equal(ai.inventory.Count, Scenes.playerPanel.itemParent.childCount);
        Assert.True(Scenes.playerPanel.goodTeam.enabled);
        screen = TestScene.Run("click Close");
        Assert.DoesNotContain("playerName", screen);
    }

    [Fact]
    public void Job16_TheDeadGoToTheGraveyardAndTheVictoryScreenShows()
    {
        TestScene.Game(0);
        Player human = TestScene.Human;
        CardData knight = TestScene.Data("Knight");
        // The two-star Knight is put in the hand so that its three copies go back to the pool when
        // the human dies.
        human.hand.cards[4] = new Card(2, knight);
        int copies = PoolCopies(knight);
        human.health = 0;
        Game.GoToMainScene();
        Assert.Contains(human, Game.graveyard);
        Assert.Equal(7, Game.players.Count);
        Assert.Equal(copies + 3, PoolCopies(knight));
        // With eight players, the first one out ends in 8th place.
        Assert.Equal("8th place.\nToo bad", Game.victoryText.text);
        Assert.True(Game.victoryScreen.activeSelf);
    }

    [Fact]
    public void Job17_ComputerOnlyGamesAndScoreboard()
    {
        TestScene.Menu();
        string screen = TestScene.Run("click Auto");
        // The first Auto opens the scoreboard at 0 games, and the second runs a computer-only game
        // to its end with one player left.
        Assert.Contains("Games: Games: 0", screen);
        screen = TestScene.Run("click Auto");
        Assert.Contains("VictoryText: AI has won", screen);
        Assert.Single(Game.players);
        // Each Restart plays another game until the scoreboard has counted 100.
        while (Scenes.aiScoreboard.totalRounds < 100)
        {
            screen = TestScene.Run("click Restart");
        }
        Assert.Contains("Games: Games: 100", screen);
        Assert.Contains("ScorePlayers/ScorePlayer.0/score: ", screen);
        Assert.Contains("Preferences/Preference.0/rate: ", screen);
        Assert.True(Scenes.aiScoreboard.cardScorePanel.activeSelf);
        Assert.Contains("CardScoreList/CardScore.0/score: ", screen);
        float points = 0;
        Transform rows = Scenes.aiScoreboard.playerTexts.transform;
        for (int i = 0; i < rows.childCount; i++)
        {
            // The second child of each score row is parsed as a number and added up.
            points += float.Parse(rows.GetChild(i).GetChild(1).GetComponent<Text>().text);
        }
        // A range is used, not equality, since the total is built from parsed float texts.
        Assert.InRange(points, 35.9f, 36.1f);
    }

    [Fact]
    public void Job18_HelpScreensOneAtATime()
    {
        TestScene.Game(0);
        string screen = TestScene.Run("click Help");
        // One help page is shown at a time.
        Assert.Contains("HELP 1/3", screen);
        Assert.DoesNotContain("HELP 2/3", screen);
        screen = TestScene.Run("click Next");
        Assert.Contains("HELP 2/3", screen);
        TestScene.Run("click Next");
        // The Next on the third page closes help, so no help text is left.
        screen = TestScene.Run("click Next");
        Assert.DoesNotContain("HELP", screen);
    }

    [Fact]
    public void Job19_ScenesAndQuit()
    {
        TestScene.Menu();
        string screen = TestScene.Run("click Play");
        Assert.Contains("RoundText: ROUND:  1", screen);
        Assert.DoesNotContain("Title: ", screen);
        // Every computer seat is set to 0 health, so the next return to the main scene leaves the
        // human as winner.
        Game.players.FindAll(p => p.ID != 0).ForEach(p => p.health = 0);
        Game.GoToMainScene();
        // Restart is for computer-only games: what it throws is logged and the victory screen stays.
        Assert.Contains("VictoryText: 1th place", Host.Run("click Restart"));
        // Exactly one exception was logged; clearing the list keeps it out of later checks.
        Assert.Single(Engine.exceptions);
        Engine.exceptions.Clear();
        screen = TestScene.Run("click Menu");
        Assert.Contains("Title: CARD AUTO-BATTLER", screen);
        Assert.DoesNotContain("RoundText", screen);
        // Game converts to false once the game screen's controller is gone after going back to the
        // menu.
        Assert.False(Game);
        TestScene.Run("click Exit");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void Job20_TestScoringOfACard()
    {
        TestScene.Game(-1);
        Player left = new Player(1, "left"), right = new Player(2, "right");
        left.deck.Add(new Card(1, TestScene.Data("Knight")));
        right.deck.Add(new Card(1, TestScene.Data("Mage")));
        FightingController fight = Scenes.aiFightingControllers[0];
        // The fixed seed makes the fight, and so the score and end health, the same on every run.
        UnityEngine.Random.InitState(1);
        // The test fight puts a one-star Knight on the left against a one-star Mage on the right
        // with an empty boost, and runs until the engine is idle.
        fight.Test_Setup(left, right, new Boost(), true);
        Engine.RunUntilIdle();
        Assert.Empty(Engine.exceptions);
        // 2704 from its attacks and spells, scaled by the health it ended at: 1 - 64 / (5000 * 11).
        Assert.Equal(-64, fight.leftTop.health);
        // 2704 x (1 - 64 / 55000) is about 2700.85, and 2701 is expected.
        Assert.Equal(2701, left.testScore);
        Assert.False(fight.leftTop.IsAlive());
        // The right front fighter ends at full health, while both left fighters end dead.
        Assert.Equal(fight.rightTop.maxHealth, fight.rightTop.health);
        Assert.False(fight.leftBot.IsAlive());
    }

    [Fact]
    public void Job21_DraggedUIEntryLandsWhereDropped()
    {
        TestScene.Game(0);
        Player human = TestScene.Human;
        human.inventory.Add(new Item(TestScene.Item("Sword")));
        human.inventory.Add(new Item(TestScene.Item("Aegis")));
        human.inventory.Add(new Item(TestScene.Item("Amulet")));
        Game.round = 1;
        TestScene.Run("click Continue");
        Transform list = Scenes.deckController.inventoryTemplateList.transform;
        // Dragging the third item onto the first moves it to the front: Amulet, then Sword, then
        // Aegis.
        TestScene.Run("drag MarketItems/MarketItem.2 MarketItems/MarketItem.0");
        Assert.Equal(3, list.childCount);
        Assert.Equal("Amulet", list.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("Sword", list.GetChild(1).GetComponent<Image>().sprite.name);
        // After the drop the placeholder is back under the hub and no drag is in progress.
        Assert.Same(DraggableHubUI.instance.transform, DraggableHubUI.instance.draggablePlaceholder.parent);
        Assert.Null(DraggableHubUI.instance.currentDraging);
    }
}
