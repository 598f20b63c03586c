/*
 * Tests the card market and synergies against the loaded game data. They cover LibraryDeck's draw
 * by level, market refill, start selection and draft offers, SynergyLibrary's counting and boost
 * generation, and SynergyUI's colouring and boost lookup. Each library is built on an inactive
 * GameObject and seeded, so its draws repeat from run to run. The private per-cost pools are read
 * through Model.Pool to count the copies that leave and come back. Synergy tests either build
 * Synergy records by hand or take them from a fixed deck shown in a loaded Game scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ModelMarketTests
{
    /// <summary>
    /// Expected entry background colours: Neutral for no tier, then one colour each for the bronze,
    /// silver and gold tiers, all at the same alpha.
    /// </summary>
    static readonly Color Neutral = new Color(1f, 1f, 1f, 0.4f);
    static readonly Color Bronze = new Color(0.8f, 0.5f, 0.2f, 0.4f);
    static readonly Color Silver = new Color(0.4f, 0.6f, 0.8f, 0.4f);
    static readonly Color Gold = new Color(0.7f, 1f, 0f, 0.4f);

    /// <summary>A library on every card and item of the game data, its pool shuffled from seed.</summary>
    static LibraryDeck NewLibrary(int seed)
    {
        GameObject go = new GameObject("Library");
        // In Unity, a component added to an inactive GameObject runs Awake only when the object is
        // activated. So the library sets itself up only after its cards, items and seed are
        // assigned below.
        go.SetActive(false);
        LibraryDeck library = go.AddComponent<LibraryDeck>();
        library.cards = Model.Game.cards;
        library.items = Model.Game.items.ToArray();
        // Seeded before activation so that whatever setup runs on SetActive(true) draws from a
        // known sequence.
        UnityEngine.Random.InitState(seed);
        go.SetActive(true);
        return library;
    }

    /// <summary>A seed whose first Random.Range(0, 100) is roll.</summary>
    static int SeedRolling(int roll)
    {
        int seed = 0;
        // Counts seeds up from 0 until System.Random gives roll as its first Next(0, 100). Roll
        // must be 0 to 99, or the loop never ends.
        while (new System.Random(seed).Next(0, 100) != roll)
        {
            seed++;
        }
        return seed;
    }

    static List<Card> Cards(params string[] names)
    {
        // A null name becomes a null entry, an empty slot. Every other name becomes a level-1 card
        // of that data.
        return names.Select(n => n == null ? null : new Card(1, Model.Data(n))).ToList();
    }

    /// <summary>
    /// The 74 and 75 cases sit on either side of the level-3 edge between cost 1 and cost 2. The
    /// other two cases pin level 4 at roll 85 and level 8 at the top roll 99.
    /// </summary>
    [Theory]
    [InlineData(3, 74, 1)]
    [InlineData(3, 75, 2)]
    [InlineData(4, 85, 3)]
    [InlineData(8, 99, 5)]
    public void GetCardFromLevel_FollowsLevelDistributionAtTheBoundaries(int level, int roll, int cost)
    {
        LibraryDeck library = NewLibrary(1);
        // Reseeding after NewLibrary means the draw sees the chosen roll, not whatever the
        // library's own setup left in the random state.
        UnityEngine.Random.InitState(SeedRolling(roll));

        Assert.Equal(cost, library.GetCardFromLevel(level).cost);
    }

    [Fact]
    public void FillMarket_LockedKeepsItsCardsAndFillsTheSlotsLeftByBuying()
    {
        Card mage = new Card(2, Model.Data("Mage"));
        Card knight = new Card(1, Model.Data("Knight"));
        LibraryDeck library = NewLibrary(2);
        Deck<Card> market = Model.Deck(mage, null, knight);
        int pooled = Model.Pool(Model.Pool(library), 3).Count;

        library.FillMarket(market, 1, true, false);

        // The three slots grow to four. The empty slot 1 is filled in place and one card is
        // appended, both at cost 1 for level 1, while the held cards stay at their indices.
        Assert.Equal(4, market.Count);
        Assert.Same(mage, market.cards[0]);
        Assert.Same(knight, market.cards[2]);
        Assert.Equal(1, market.cards[1].data.cost);
        Assert.Equal(1, market.cards[3].data.cost);
        Assert.Equal(pooled, Model.Pool(Model.Pool(library), 3).Count);
    }

    [Fact]
    public void FillMarket_UnlockedReturnsItsCardsAndDealsFourNew()
    {
        Card[] old = { new Card(1, Model.Data("Knight")), null, new Card(2, Model.Data("Monk")) };
        LibraryDeck library = NewLibrary(3);
        Deck<Card> market = Model.Deck(old);
        // The cost-2 pool is counted before the old market cards go back into it.
        int pooled = Model.Pool(Model.Pool(library), 2).Count;

        library.FillMarket(market, 1, false, false);

        Assert.Equal(4, market.Count);
        Assert.All(market.cards, c => Assert.Equal(1, c.data.cost));
        Assert.Empty(market.cards.Intersect(old));
        // The returned cards add 1 copy for the level-1 Knight and 3 for the level-2 Monk, per the
        // star rule tested in DeckPool_ReturnCardGivesBackEveryCopyTheStarsTook, so 1 + 3 = 4. The
        // null slot adds nothing. The new cards cost 1, so none are taken from this pool.
        Assert.Equal(pooled + 4, Model.Pool(Model.Pool(library), 2).Count);
    }

    [Fact]
    public void FillStartSelection_OffersThreeDistinctCostTwoCardsAndItems()
    {
        CardData knight = Model.Data("Knight");
        CardData monk = Model.Data("Monk");
        CardData bard = Model.Data("Bard");
        LibraryDeck library = NewLibrary(4);
        List<CardData> costTwo = Model.Pool(Model.Pool(library), 2);
        // The live pool list is replaced with five known entries, three of them the same Knight,
        // to force duplicate draws.
        costTwo.Clear();
        costTwo.AddRange(new[] { knight, knight, monk, knight, bard });
        Deck<DraftItem> cards = new Deck<DraftItem>();
        Deck<DraftItem> items = new Deck<DraftItem>();

        library.FillStartSelection(cards, items);

        // Only one copy of each data is offered, in the order knight, monk, bard.
        Assert.Equal(new[] { knight, monk, bard }, cards.cards.Select(d => d.card.data));
        Assert.All(cards.cards, d => Assert.Equal((DraftItem.Type.CARD, 1), (d.contentType, d.card.level)));
        // The repeated draws went back to the pool.
        Assert.Equal(new[] { knight, knight }, costTwo);
        Assert.Equal(3, items.cards.Select(d => d.item.data).Distinct().Count());
        Assert.All(items.cards, d => Assert.Equal(DraftItem.Type.ITEM, d.contentType));
    }

    [Theory]
    [InlineData(2, 5)]
    [InlineData(8, 9)]
    public void FillDraft_OffersAtLeastFiveWithItemsAtSlotsZeroTwoAndFive(int players, int offers)
    {
        LibraryDeck library = NewLibrary(5);
        Deck<DraftItem> draft = new Deck<DraftItem>();
        // A leftover entry. The exact count checked below shows the draft is rebuilt rather than
        // appended to.
        draft.Add(new DraftItem());

        library.FillDraft(draft, players, 12);

        // With 2 players the draft still holds five offers; with 8 it holds nine.
        Assert.Equal(offers, draft.Count);
        // Item slots are checked only where they exist, which here is all three in both cases.
        Assert.All(new[] { 0, 2, 5 }.Where(i => i < offers), i => Assert.Equal(DraftItem.Type.ITEM, draft.cards[i].contentType));
        foreach (DraftItem offer in draft.cards)
        {
            switch (offer.contentType)
            {
                case DraftItem.Type.ITEM: Assert.NotNull(offer.item.data); break;
                // Card, money and experience offers have fixed contents for these arguments:
                // cost-4 cards, 3 or 4 money, and 6 experience.
                case DraftItem.Type.CARD: Assert.Equal(4, offer.card.data.cost); break;
                case DraftItem.Type.MONEY: Assert.InRange(offer.money, 3, 4); break;
                case DraftItem.Type.EXP: Assert.Equal(6, offer.exp); break;
            }
        }
    }

    [Fact]
    public void GetSynergies_CountsEachCardDataOnceAndTakesTheHighestTierMet()
    {
        // The null entry is an empty slot and must be skipped. The three Knight cards, one at
        // level 2, must count as a single Knight.
        List<Card> cards = Cards("Knight", "Knight", null, "Monk", "Squire", "Bard");
        cards.Add(new Card(2, Model.Data("Knight")));
        // A card with no school counts for its team alone, one with no team for its school alone.
        CardData noSchool = ScriptableObject.CreateInstance<CardData>();
        noSchool.team = Team.GREEN;
        CardData noTeam = ScriptableObject.CreateInstance<CardData>();
        noTeam.school = School.ICE;
        cards.Add(new Card(1, noSchool));
        cards.Add(new Card(1, noTeam));

        // The synergy library comes from the shared game data that Model.Game loads once.
        List<Synergy> synergies = Model.Game.synergyLibrary.GetSynergies(cards);

        Synergy red = synergies.Single(s => s.team == Team.RED);
        Synergy fire = synergies.Single(s => s.school == School.FIRE);
        Synergy green = synergies.Single(s => s.team == Team.GREEN);
        Assert.Equal((3, (int)Synergy.SynergyColor.SILVER), (red.count, red.colorIndex));
        Assert.Equal((2, (int)Synergy.SynergyColor.BRONZE), (fire.count, fire.colorIndex));
        // Green's 2 is the school-less card plus one of the named cards.
        Assert.Equal((2, (int)Synergy.SynergyColor.BRONZE), (green.count, green.colorIndex));
        // Red, the highest tier here, comes first in the returned list.
        Assert.Same(red, synergies[0]);
    }

    [Fact]
    public void GenerateBoost_ScalesTeacherByLowestTierSynergies()
    {
        // Two bronze entries (Teacher, Red), one silver (Fire) and one Green entry with no tier.
        List<Synergy> synergies = new List<Synergy>
        {
            new Synergy { school = School.TEACHER, count = 2, colorIndex = 0 },
            new Synergy { team = Team.RED, count = 2, colorIndex = 0 },
            new Synergy { school = School.FIRE, count = 3, colorIndex = 1 },
            new Synergy { team = Team.GREEN, count = 1 },
        };
        SynergyLibrary library = Model.Game.synergyLibrary;

        // Teacher's bronze tier, 10 magic and 5 damage, times two bronze synergies.
        Boost teacher = library.GenerateBoost(synergies, School.TEACHER, Team.NONE);
        // Adds Fire's silver tier and Red's bronze tier for a unit on both.
        Boost fireRed = library.GenerateBoost(synergies, School.FIRE, Team.RED);

        Assert.Equal((20, 10), (teacher.magic, teacher.damage));
        // Magic stays 0 because Teacher's bonus applies only when the school asked for is Teacher.
        Assert.Equal((80, 10, 10, 0), (fireRed.health, fireRed.shield, fireRed.damage, fireRed.magic));
    }

    [Theory]
    [InlineData(2, 7, 3f)]
    [InlineData(2, 0, 1f)]
    [InlineData(3, 7, 1f)]
    public void GenerateBoost_GlobalTierMultipliesByTeamSizeOverRequirement(int count, int teamSize, float multiplier)
    {
        // Yellow's bronze tier (2) is global, its silver tier (3) is not.
        List<Synergy> synergies = new List<Synergy> { new Synergy { team = Team.YELLOW, count = count } };

        // The last argument is the team size that the global multiplier scales by.
        Boost boost = Model.Game.synergyLibrary.GenerateBoost(synergies, School.NONE, Team.YELLOW, teamSize);

        // For 2 of 7 the multiplier is 7 / 2 truncated to 3. A team size of 0 gives 1, not 0.
        // Count 3 reaches the non-global silver tier, so the multiplier stays 1.
        Assert.Equal(multiplier, boost.globalMultiplier);
    }

    /// <summary>
    /// Red 5 (gold), Fire 3 (silver), Yellow 2 (bronze, global), Teacher 2 (bronze); Green, Blue,
    /// Ice, Spirit, Light and Mind reach no tier.
    /// </summary>
    static SynergyUI ShowSynergies()
    {
        // Seat 0 is the human in the loaded Game scene.
        TestScene.Game(0);
        SynergyUI ui = Scenes.deckController.synergy;
        // The null in the middle is an empty deck slot.
        ui.UpdateSynergy(Model.Deck(Cards("Knight", "Monk", "Squire", "Page", "Champion", null,
            "Bard", "Lancer", "Archmage", "Rogue").ToArray()), true);
        return ui;
    }

    [Fact]
    public void UpdateSynergy_ColoursEachEntryByItsTier()
    {
        SynergyUI ui = ShowSynergies();
        Dictionary<string, Color> colours = new Dictionary<string, Color>();
        // Entries are keyed by their displayed name so the check does not depend on list order.
        for (int i = 0; i < ui.synergyTemplateList.Size(); i++)
        {
            SynergyEntry entry = ui.synergyTemplateList.GetItem<SynergyEntry>(i);
            colours[entry.synergyName.text] = entry.background.color;
        }

        // One entry per synergy in the deck, whether it reaches a tier or not.
        Assert.Equal(10, colours.Count);
        Assert.Equal(Gold, colours["RED"]);
        Assert.Equal(Silver, colours["FIRE"]);
        Assert.Equal(Bronze, colours["YELLOW"]);
        Assert.Equal(Bronze, colours["TEACHER"]);
        Assert.Equal(Neutral, colours["GREEN"]);
        Assert.Equal(Neutral, colours["MIND"]);
    }

    [Fact]
    public void RetrieveBoost_AddsTheSidesTeamAndSchoolToTheGlobalBoost()
    {
        SynergyUI ui = ShowSynergies();

        Boost global = ui.RetrieveBoost();
        Boost red = ui.RetrieveBoost(Team.RED);
        Boost fire = ui.RetrieveBoost(Team.GREEN, School.FIRE);
        // Teacher's 10 magic and 5 damage, times six synergies with no tier.
        Boost teacher = ui.RetrieveBoost(Team.NONE, School.TEACHER);

        // With no side given, only the global boost applies. Yellow's global bronze tier gives 10
        // attack speed and nothing else.
        Assert.Equal((10, 0, 0, 0), (global.atkSpeed, global.damage, global.health, global.magic));
        // Every side boost also includes the global 10 attack speed. Red's gold tier adds its
        // damage, crit and double-attack values.
        Assert.Equal((10, 30, 30, 20), (red.atkSpeed, red.damage, red.crit, red.doubleAtk));
        // Asking for the Green team with the Fire school gives Fire's silver values alone. Green
        // reaches no tier, and the 10 damage from the earlier fireRed case is missing, so that 10
        // came from Red's bronze tier.
        Assert.Equal((10, 80, 10, 0), (fire.atkSpeed, fire.health, fire.shield, fire.damage));
        // The six untiered synergies are Green, Blue, Ice, Spirit, Light and Mind.
        Assert.Equal((10, 60, 30), (teacher.atkSpeed, teacher.magic, teacher.damage));
    }
}
