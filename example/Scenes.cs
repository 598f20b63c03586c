/*
 * Builds each scene's object tree in code when the engine asks for it. Build loads the game data
 * once and keeps it for later loads, then makes the Menu or the Game scene. The Game scene is made
 * part by part: each controller gets its screens, templates and references before the next part is
 * built. The reflective Fill creates any UI fields still empty as named children. Templates live
 * under an inactive Prefabs root, and the built controllers are kept in static fields so button
 * handlers and later wiring can reach them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the Menu and Game scenes in code, as the editor's scene files would hold them: the
/// objects, every reference the game's classes read, templates, prefabs and button wiring.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Loaded on the first build and reused by every later one.
    /// </summary>
    public static GameData data;

    // The Game scene's parts, for the host and the tests.
    public static PlayerController playerController;
    public static StartController startController;
    public static ItemController itemController;
    public static DeckController deckController;
    public static FightingController fightingController;
    public static FightingController[] aiFightingControllers;
    public static AIController aiController;
    public static AIScoreboard aiScoreboard;
    public static PlayerPanelUI playerPanel;
    public static LibraryDeck library;
    public static HelpMeController help;

    /// <summary>
    /// Root of the templates for the scene being built; Row, BuildMiniCard and the other helpers
    /// put their templates here.
    /// </summary>
    static Transform prefabs;

    public static void Build(string scene)
    {
        data = data ?? GameData.Load();
        if (scene == "Menu")
        {
            BuildMenu();
        }
        else if (scene == "Game")
        {
            BuildGame();
        }
        else
        {
            Debug.LogError("No scene named " + scene);
        }
    }

    static void BuildMenu()
    {
        GameObject root = Obj("Menu", null);
        SceneLoader loader = root.AddComponent<SceneLoader>();
        SetPlayerIDButton seat = root.AddComponent<SetPlayerIDButton>();
        Label("Title", root.transform, "CARD AUTO-BATTLER");
        // Listeners run in the order given, so the seat is set before the Game scene is requested:
        // Play takes seat 0 and Auto seat -1.
        Btn("Play", root.transform, () => seat.SetPlayerID(0), () => loader.LoadScene("Game"));
        Btn("Auto", root.transform, () => seat.SetPlayerID(-1), () => loader.LoadScene("Game"));
        HelpMeController menuHelp = BuildHelp(root.transform);
        Btn("Help", root.transform, menuHelp.ShowHelp);
        Btn("Exit", root.transform, loader.ExitGame);
    }

    static HelpMeController BuildHelp(Transform parent)
    {
        // Pages are listed last first, and page i becomes HelpScreen(3 - i). So helpScreens[0] is
        // HelpScreen3, holding the 3/3 page, and helpScreens[2] is HelpScreen1.
        string[] pages =
        {
            "HELP 3/3: Win fights to keep your health; the last player standing wins.",
            "HELP 2/3: Three copies of a card merge into one card a star higher. Cards of a team or school in the lineup give synergies.",
            "HELP 1/3: Buy cards in the market by double-clicking them or dragging them onto the buy zone, then drag them into the lineup.",
        };
        HelpMeController helper = Obj("HelpScreens", parent).AddComponent<HelpMeController>();
        helper.helpScreens = new GameObject[pages.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            GameObject screen = Obj("HelpScreen" + (pages.Length - i), helper.transform);
            Label("HelpText", screen.transform, pages[i]);
            Btn("Next", screen.transform, helper.NextScreen);
            helper.helpScreens[i] = screen;
        }
        return helper;
    }

    static void BuildGame()
    {
        GameObject root = Obj("Game", null);
        GameObject prefabRoot = Obj("Prefabs", null);
        // An inactive root keeps every template out of the host's shown objects, so templates are
        // neither printed nor addressable.
        prefabRoot.SetActive(false);
        prefabs = prefabRoot.transform;
        IconLibrary icons = data.iconLibrary;
        SynergyLibrary synergies = data.synergyLibrary;
        SceneLoader loader = root.AddComponent<SceneLoader>();

        // The static fields are set anew on each build of the Game scene and replace those of the
        // previous build.
        library = Obj("Library", root.transform).AddComponent<LibraryDeck>();
        library.cards = data.cards;
        library.items = data.items;

        startController = Obj("StartController", root.transform).AddComponent<StartController>();
        itemController = Obj("ItemController", root.transform).AddComponent<ItemController>();
        deckController = Obj("DeckController", root.transform).AddComponent<DeckController>();
        aiController = Obj("AI", root.transform).AddComponent<AIController>();
        help = BuildHelp(root.transform);

        GameObject hub = Obj("DragHub", root.transform);
        hub.AddComponent<DraggableHubUI>().draggablePlaceholder = Obj("Placeholder", hub.transform).transform;

        // Scoreboard of computer-only games.
        GameObject board = Obj("Scoreboard", root.transform);
        AIScoreboard sb = aiScoreboard = board.AddComponent<AIScoreboard>();
        sb.iconLibrary = icons;
        sb.synergyLibrary = synergies;
        sb.gameNumberText = Label("Games", board.transform);
        // Each score row template holds a name label and a score label.
        sb.playerTexts = Recycler("ScorePlayers", board.transform, TextRow("ScorePlayer", "name", "score"));
        // A preference row holds tier and icon images plus color and rate labels.
        GameObject preference = Obj("Preference", prefabs);
        Obj("tier", preference.transform).AddComponent<Image>();
        Obj("icon", preference.transform).AddComponent<Image>();
        Label("color", preference.transform);
        Label("rate", preference.transform);
        sb.preferenceList = Recycler("Preferences", board.transform, preference);
        sb.cardScorePanel = Obj("CardScores", board.transform);
        sb.cardScorePanel.SetActive(false);
        // The per-card score list sits inside the panel that starts hidden, so it stays out of the
        // host's screen until the panel is shown.
        sb.cardScoreTemplates = Recycler("CardScoreList", sb.cardScorePanel.transform, TextRow("CardScore", "name", "score"));

        // Player panel.
        GameObject panelRoot = Obj("PlayerPanel", root.transform);
        PlayerPanelUI panel = playerPanel = panelRoot.AddComponent<PlayerPanelUI>();
        panel.panel = Obj("Panel", panelRoot.transform);
        panel.synergyUI = BuildSynergyUI("PanelSynergy", panel.panel.transform);
        panel.iconLibrary = icons;
        GameObject character = Obj("PanelCard", prefabs);
        character.AddComponent<Image>();
        Obj("stars", character.transform).AddComponent<Image>();
        panel.characterTemplate = character.transform;
        GameObject panelItem = Obj("PanelItem", prefabs);
        panelItem.AddComponent<Image>();
        panel.itemTemplate = panelItem.transform;
        // Fill runs after the explicit fields are set, because it keeps any field that already
        // holds a live object; the remaining fields become children of the inner Panel object.
        Fill(panel, panel.panel.transform);
        Btn("Close", panel.panel.transform, panel.HidePlayer);

        // These builders read the controllers made above through the static fields, so they must
        // run after them.
        BuildStart(icons);
        BuildItems(icons);
        BuildMarket(icons, synergies);

        // The human's fight and four computer fights, whose views stay hidden.
        fightingController = BuildFight("Battle", root.transform, icons);
        GameObject aiFights = Obj("AIFights", root.transform);
        aiFightingControllers = new FightingController[4];
        for (int i = 0; i < 4; i++)
        {
            aiFightingControllers[i] = BuildFight("AIFight" + i, aiFights.transform, icons);
            // Deactivating both views hides these fights from the host's screen and its addresses.
            aiFightingControllers[i].animator.sceneObject.SetActive(false);
            aiFightingControllers[i].animator.realFightScene.SetActive(false);
        }

        // The main screen and the player controller come last, so that the other parts start
        // first, as the engine's execution order would have it.
        GameObject main = Obj("MainScreen", root.transform);
        PlayerController pc = playerController = Obj("Players", root.transform).AddComponent<PlayerController>();
        pc.fightingController = fightingController;
        pc.synergyLibrary = synergies;
        pc.library = library;
        pc.sceneObject = main;
        pc.startController = startController;
        pc.itemController = itemController;
        pc.deckController = deckController;
        pc.aiController = aiController;
        pc.aiScoreboard = sb;
        pc.roundText = Label("RoundText", main.transform);
        pc.continueButton = Btn("Continue", main.transform, pc.ContinueGame).gameObject;
        pc.autoButton = Btn("Auto", main.transform, pc.StartAutoBattle).gameObject;
        Btn("Help", main.transform, help.ShowHelp);
        // The player row template is a PlayerEntry whose Button calls Clicked; Fill creates its
        // empty UI fields.
        PlayerEntry entry = Obj("PlayerEntry", prefabs).AddComponent<PlayerEntry>();
        entry.iconLibrary = icons;
        entry.panelUI = panel;
        Fill(entry);
        entry.gameObject.AddComponent<Button>().onClick.AddListener(entry.Clicked);
        pc.playerTemplateList = Recycler("PlayerList", main.transform, entry.gameObject);
        pc.victoryScreen = Obj("VictoryScreen", root.transform);
        pc.victoryText = Label("VictoryText", pc.victoryScreen.transform);
        Btn("Restart", pc.victoryScreen.transform, pc.RestartAutoBattle);
        Btn("Menu", pc.victoryScreen.transform, () => loader.LoadScene("Menu"));

        // The AI controller is wired last, once the player controller it needs exists.
        aiController.playerController = pc;
        aiController.deckController = deckController;
        aiController.itemController = itemController;
        aiController.fightingController = fightingController;
        aiController.aiFightingControllers = aiFightingControllers;
        aiController.library = library;
        aiController.synergyLibrary = synergies;
        itemController.aiController = aiController;
    }

    static void BuildStart(IconLibrary icons)
    {
        StartController sc = startController;
        sc.library = library;
        // Each screen is made under the controller's parent, the Game root, not under the
        // controller itself.
        sc.sceneObject = Obj("StartScreen", sc.transform.parent);
        Transform screen = sc.sceneObject.transform;
        sc.showcaseItem = BuildShowcase("StartShowcase", screen, icons);
        sc.cardRecycler = Recycler("CardPicks", screen, PickTemplate("CardPick"));
        // Card picks and item picks each get their own toggle group.
        sc.cardGroup = sc.cardRecycler.gameObject.AddComponent<ToggleGroup>();
        sc.itemRecycler = Recycler("ItemPicks", screen, PickTemplate("ItemPick"));
        sc.itemGroup = sc.itemRecycler.gameObject.AddComponent<ToggleGroup>();
        // The lambda reads playerController when clicked, because that field is set only later in
        // BuildGame. A method group taken now would need a controller that does not exist yet.
        sc.deckButton = Btn("ToDeck", screen, sc.GoToDeck, () => playerController.GoToDeckScene()).gameObject;
    }

    static GameObject PickTemplate(string name)
    {
        // A pick template is a MiniItem with a Toggle, and its UI fields are filled in as
        // children.
        MiniItem mini = Obj(name, prefabs).AddComponent<MiniItem>();
        Fill(mini);
        mini.gameObject.AddComponent<Toggle>();
        return mini.gameObject;
    }

    static void BuildItems(IconLibrary icons)
    {
        ItemController ic = itemController;
        ic.library = library;
        ic.sceneObject = Obj("ItemScreen", ic.transform.parent);
        Transform screen = ic.sceneObject.transform;
        ic.statsUI = BuildStats("DraftStats", screen);
        ic.synergy = BuildSynergyUI("DraftSynergy", screen);
        ic.showcaseItem = BuildShowcase("DraftShowcase", screen, icons);
        // One OwnedCard template serves both the lineup recycler and the hand recycler.
        CharacterIcon owned = Obj("OwnedCard", prefabs).AddComponent<CharacterIcon>();
        owned.iconLibrary = icons;
        Fill(owned);
        owned.gameObject.AddComponent<Button>();
        ic.deckTemplateList = Recycler("DraftLineup", screen, owned.gameObject);
        ic.handTemplateList = Recycler("DraftHand", screen, owned.gameObject);
        // This template is made with a RectTransform from the start, then parented with its local
        // values kept.
        MiniItem ownedItem = new GameObject("OwnedItem", typeof(RectTransform)).AddComponent<MiniItem>();
        ownedItem.transform.SetParent(prefabs, false);
        Fill(ownedItem);
        ownedItem.gameObject.AddComponent<Button>();
        ic.inventoryTemplateList = Recycler("DraftItems", screen, ownedItem.gameObject);
        MiniItem offer = Obj("DraftOffer", prefabs).AddComponent<MiniItem>();
        Fill(offer);
        ic.draftTemplateList = Recycler("DraftOffers", screen, offer.gameObject);
        ic.draftTitle = Label("DraftTitle", screen, "PICK AN OFFER").gameObject;
        ic.pickButton = Btn("Pick", screen, ic.MoveToInventory).gameObject;
        ic.deckButton = Btn("ToMarket", screen, () => playerController.GoToDeckScene()).gameObject;
    }

    static void BuildMarket(IconLibrary icons, SynergyLibrary synergies)
    {
        DeckController dc = deckController;
        dc.library = library;
        dc.synergyLibrary = synergies;
        dc.sceneObject = Obj("MarketScreen", dc.transform.parent);
        dc.realWorldObject = Obj("MarketWorld", dc.transform.parent);
        Transform screen = dc.sceneObject.transform;
        Transform world = dc.realWorldObject.transform;

        dc.playingCard = BuildPlayingCard("CardInfo", screen, icons, true);
        dc.synergy = BuildSynergyUI("MarketSynergy", screen);
        dc.statsUI = BuildStats("MarketStats", screen);
        dc.lockObject = Label("Locked", screen, "MARKET LOCKED").gameObject;
        dc.sellText = Label("SellText", screen);

        GameObject marketItem = Obj("MarketItem", prefabs);
        marketItem.AddComponent<Image>();
        marketItem.AddComponent<DraggableUIObject>();
        // Market items are draggable UI entries and their list takes drops, which is the case
        // Host.Drag handles with pointer events.
        dc.inventoryTemplateList = Recycler("MarketItems", screen, marketItem);
        dc.inventoryTemplateList.gameObject.AddComponent<DroppableUIObject>();

        RollPercentUI odds = dc.rollPercentUI = Obj("OddsUI", screen).AddComponent<RollPercentUI>();
        odds.panel = Obj("OddsPanel", odds.transform);
        odds.highlight = new Image[3];
        // The odds grid is six columns of three labels: column 0 holds the levels and columns 1 to
        // 5 the costs. They are filled row by row, so row 1's cost3 label becomes roll3[1].
        Text[][] columns = new Text[6][];
        for (int c = 0; c < 6; c++)
        {
            columns[c] = new Text[3];
        }
        for (int row = 0; row < 3; row++)
        {
            Transform line = Obj("OddsRow" + row, odds.panel.transform).transform;
            odds.highlight[row] = Obj("highlight", line).AddComponent<Image>();
            columns[0][row] = Label("level", line);
            for (int c = 1; c < 6; c++)
            {
                columns[c][row] = Label("cost" + c, line);
            }
        }
        odds.levels = columns[0];
        odds.roll1 = columns[1];
        odds.roll2 = columns[2];
        odds.roll3 = columns[3];
        odds.roll4 = columns[4];
        odds.roll5 = columns[5];
        Btn("CloseOdds", odds.panel.transform, () => odds.panel.SetActive(false));

        Btn("Reroll", screen, dc.Reroll);
        dc.levelButton = Btn("Level", screen, dc.Levelup);
        Btn("Lock", screen, dc.ToggleLock);
        Btn("Odds", screen, dc.ShowRollPercent);
        Btn("Fight", screen, () => playerController.GoToFightScene());

        // The world rows: lineup, hand and market slots, with the buy and sell zones.
        dc.deckTemplateList = Row("Lineup", world, new Vector3(0f, 3f), "LineupSlot", out dc.deckParent);
        dc.handTemplateList = Row("Hand", world, new Vector3(0f, 1f), "HandSlot", out dc.handParent);
        dc.marketTemplateList = Row("Market", world, new Vector3(0f, -2f), "MarketSlot", out dc.marketParent);
        // The buy zone is tagged Buy, matching the market cards' dropTag set below. The sell zone
        // shares the Drop tag of the slots and sits at the market row's height.
        dc.buyZone = Zone("BuyZone", world, new Vector3(0f, 5f), "Buy");
        dc.sellParent = Zone("SellZone", world, new Vector3(0f, -2f), "Drop");

        // Plain cards are tagged Card and market cards MarketCard, with one template each.
        dc.cardPrefab = BuildMiniCard("Card", "Card", icons);
        dc.marketCardPrefab = BuildMiniCard("MarketCard", "MarketCard", icons);
        // Only the market card template has its drag settings changed here.
        DraggableObject drag = dc.marketCardPrefab.GetComponent<DraggableObject>();
        drag.dropTag = "Buy";
        drag.canChangeParent = false;

    }

    static TemplateRecycler Row(string name, Transform parent, Vector3 position, string slotName, out SpriteHorizontalLayoutGroup layout)
    {
        GameObject slot = Obj(slotName, prefabs);
        slot.tag = "Drop";
        slot.AddComponent<DroppableObject>();
        slot.AddComponent<BoxCollider2D>();
        TemplateRecycler recycler = Recycler(name, parent, slot);
        recycler.transform.localPosition = position;
        // The layout group is added to the row object and handed back through layout for the
        // controller's parent field.
        layout = recycler.gameObject.AddComponent<SpriteHorizontalLayoutGroup>();
        return recycler;
    }

    static DroppableObject Zone(string name, Transform parent, Vector3 position, string tag)
    {
        GameObject zone = Obj(name, parent);
        zone.tag = tag;
        zone.transform.localPosition = position;
        // The zone's collider gets a 12 by 1.5 size, while the slots' colliders keep their default
        // size.
        zone.AddComponent<BoxCollider2D>().size = new Vector2(12f, 1.5f);
        return zone.AddComponent<DroppableObject>();
    }

    static MiniCard BuildMiniCard(string name, string tag, IconLibrary icons)
    {
        GameObject card = Obj(name, prefabs);
        card.tag = tag;
        MiniCard mini = card.AddComponent<MiniCard>();
        card.AddComponent<DraggableObject>();
        card.AddComponent<SpriteButton>().card = mini;
        card.AddComponent<BoxCollider2D>();
        // The card's UI fields are made under a child that has a Canvas, not on the card object
        // itself.
        Transform canvas = Obj("Canvas", card.transform).transform;
        canvas.gameObject.AddComponent<Canvas>();
        mini.iconLibrary = icons;
        // Each mini card template gets its own sell particle template, while buy and merge share
        // one target particle.
        GameObject sell = Obj("SellParticles", prefabs);
        sell.AddComponent<ParticleSystem>();
        mini.sellParticles = sell.transform;
        mini.buyParticles = mini.mergeParticles = BuildTarget();
        Fill(mini, canvas);
        return mini;
    }

    static TargetParticle BuildTarget()
    {
        TargetParticle particle = Obj("TargetParticle", prefabs).AddComponent<TargetParticle>();
        particle.duration = 0.6f;
        particle.trailRenderer = new TrailRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            particle.trailRenderer[i] = Obj("Trail" + i, particle.transform).AddComponent<TrailRenderer>();
            particle.trailRenderer[i].enabled = false;
        }
        return particle;
    }

    static FightingController BuildFight(string name, Transform parent, IconLibrary icons)
    {
        // Each call makes its own sprite and particle templates, so five fights leave five sets of
        // same-named templates under Prefabs.
        GameObject go = Obj(name, parent);
        FightingController fc = go.AddComponent<FightingController>();
        fc.synergyLibrary = data.synergyLibrary;
        fc.aiScoreboard = aiScoreboard;
        fc.timeline = go.AddComponent<Timeline>();
        FightingAnimator animator = fc.animator = go.AddComponent<FightingAnimator>();
        animator.sceneObject = Obj(name + "Screen", go.transform);
        animator.realFightScene = Obj(name + "World", go.transform);
        Transform screen = animator.sceneObject.transform;
        animator.fightButton = Btn("Fight", screen, fc.Fight).gameObject;
        animator.leftTeamLife = BuildLife("LeftLife", screen);
        animator.rightTeamLife = BuildLife("RightLife", screen);
        // Fill runs after the fight button and the life meters are set, so it makes only the
        // animator's other UI fields, under the screen.
        Fill(animator, screen);
        fc.leftSynergy = BuildSynergyUI("LeftSynergy", screen);
        fc.rightSynergy = BuildSynergyUI("RightSynergy", screen);

        FightResultScreen result = fc.resultScreen = Obj("Result", screen).AddComponent<FightResultScreen>();
        result.winScreen = Obj("ResultPanel", result.transform);
        Fill(result, result.winScreen.transform);
        // The lambda reads playerController at click time, because the player controller is made
        // after the fights.
        Btn("Continue", result.winScreen.transform, () => playerController.GoToMainScene());

        Transform characterPrefab = SpritePrefab("Character");
        Transform itemPrefab = SpritePrefab("ItemSprite");
        Obj("Cross", itemPrefab);
        TrailParticle trail = Obj("TrailParticle", prefabs).AddComponent<TrailParticle>();
        trail.duration = 0.3f;
        trail.particles = trail.gameObject.AddComponent<ParticleSystem>();

        string[] seats = { "LeftTop", "LeftBot", "RightTop", "RightBot" };
        for (int i = 0; i < 4; i++)
        {
            GameObject seat = Obj(seats[i], animator.realFightScene.transform);
            // Seats 0 and 1 sit left at x -3 and seats 2 and 3 right at x 3; even seats sit at y
            // 1.5 and odd seats at -1.5, so seat 3, RightBot, is at (3, -1.5).
            seat.transform.localPosition = new Vector3(i < 2 ? -3f : 3f, i % 2 == 0 ? 1.5f : -1.5f);
            Fighter fighter = seat.AddComponent<Fighter>();
            fighter.fightPosition = (Fighter.FightPosition)i;
            FighterAnimation look = fighter.animator = seat.AddComponent<FighterAnimation>();
            look.visuals = BuildPlayingCard(seats[i] + "Card", screen, icons, false);
            look.cardCanvasGroup = look.visuals.gameObject.AddComponent<CanvasGroup>();
            look.teamLife = i < 2 ? animator.leftTeamLife : animator.rightTeamLife;
            look.characterPrefab = characterPrefab;
            look.itemPrefab = itemPrefab;
            look.singleParticle = look.stunParticle = look.trueParticle = trail;
            Fill(look);
            // deckPanel and itemPanel are set here only by the Fill call above, so these lines
            // must follow it.
            look.deckPanel.localPosition = new Vector3(0f, -2f);
            look.itemPanel.localPosition = new Vector3(1f, 0f);
        }
        // The fighters are read back by child index. This holds because the four seats are the
        // world object's only children and were made in seat order.
        fc.leftTop = animator.realFightScene.transform.GetChild(0).GetComponent<Fighter>();
        fc.leftBot = animator.realFightScene.transform.GetChild(1).GetComponent<Fighter>();
        fc.rightTop = animator.realFightScene.transform.GetChild(2).GetComponent<Fighter>();
        fc.rightBot = animator.realFightScene.transform.GetChild(3).GetComponent<Fighter>();
        return fc;
    }

    static Transform SpritePrefab(string name)
    {
        GameObject go = Obj(name, prefabs);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<SpriteFadeAway>();
        return go.transform;
    }

    static TeamLifeMeter BuildLife(string name, Transform parent)
    {
        TeamLifeMeter meter = Obj(name, parent).AddComponent<TeamLifeMeter>();
        GameObject life = Obj("Life", prefabs);
        life.AddComponent<Image>();
        meter.lifeIndicators = Recycler("Lives", meter.transform, life);
        return meter;
    }

    static PlayingCard BuildPlayingCard(string name, Transform parent, IconLibrary icons, bool withButtons)
    {
        PlayingCard card = Obj(name, parent).AddComponent<PlayingCard>();
        card.iconLibrary = icons;
        card.synergyLibrary = data.synergyLibrary;
        card.spellDescObj = Obj("SpellDesc", card.transform);
        card.spellDescText = Label("spellDescText", card.spellDescObj.transform);
        Fill(card);
        // The spell icon, team and school objects come from Fill, so the buttons are added after
        // it; only the market's card info asks for them.
        if (withButtons)
        {
            card.spellIcon.gameObject.AddComponent<Button>().onClick.AddListener(card.ShowSpellDesc);
            card.team.gameObject.AddComponent<Button>().onClick.AddListener(card.ShowTeamDesc);
            card.school.gameObject.AddComponent<Button>().onClick.AddListener(card.ShowSchoolDesc);
        }
        return card;
    }

    static PlayingItem BuildShowcase(string name, Transform parent, IconLibrary icons)
    {
        PlayingItem item = Obj(name, parent).AddComponent<PlayingItem>();
        item.iconLibrary = icons;
        // Seven boost labels, named boost1 to boost7, fill boostTexts in order.
        item.boostTexts = new Text[7];
        for (int i = 0; i < 7; i++)
        {
            item.boostTexts[i] = Label("boost" + (i + 1), item.transform);
        }
        Fill(item);
        return item;
    }

    static PlayerStatsUI BuildStats(string name, Transform parent)
    {
        PlayerStatsUI stats = Obj(name, parent).AddComponent<PlayerStatsUI>();
        Fill(stats);
        return stats;
    }

    static SynergyUI BuildSynergyUI(string name, Transform parent)
    {
        SynergyUI ui = Obj(name, parent).AddComponent<SynergyUI>();
        ui.iconLibrary = data.iconLibrary;
        ui.synergyLibrary = data.synergyLibrary;
        SynergyEntry entry = Obj("SynergyEntry", prefabs).AddComponent<SynergyEntry>();
        Fill(entry);
        // Each synergy entry template's Button calls its Click; the tooltip below starts with
        // empty text and a Hide button.
        entry.gameObject.AddComponent<Button>().onClick.AddListener(entry.Click);
        ui.synergyTemplateList = Recycler("Synergies", ui.transform, entry.gameObject);
        ui.tooltipObject = Obj("Tooltip", ui.transform);
        ui.tooltipText = Label("TooltipText", ui.tooltipObject.transform);
        Btn("Hide", ui.tooltipObject.transform, ui.HideTooltip);
        return ui;
    }

    static GameObject TextRow(string name, params string[] texts)
    {
        GameObject row = Obj(name, prefabs);
        foreach (string text in texts)
        {
            Label(text, row.transform);
        }
        return row;
    }

    static TemplateRecycler Recycler(string name, Transform parent, GameObject template)
    {
        TemplateRecycler recycler = Obj(name, parent).AddComponent<TemplateRecycler>();
        recycler.template = template;
        return recycler;
    }

    public static GameObject Obj(string name, Transform parent)
    {
        // SetParent with worldPositionStays false keeps the new object's local position, rotation
        // and scale as made.
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        // Labels default to empty text, which Host.Screen leaves out until the game sets it.
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, params UnityAction[] calls)
    {
        Button button = Obj(name, parent).AddComponent<Button>();
        foreach (UnityAction call in calls)
        {
            // Listeners are added in the given order, which is the order a click runs them.
            button.onClick.AddListener(call);
        }
        return button;
    }

    /// <summary>Gives each still-empty UI field of the component a new child object (under parent) or a blank sprite.</summary>
    static void Fill(Component component, Transform parent = null)
    {
        // Without a parent, new children go under the component's own object.
        parent = parent ?? component.transform;
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // A field holding a live Unity object is kept. Unity's bool test also treats a
            // destroyed object as empty, so such a field is replaced.
            if (f.GetValue(component) is UnityEngine.Object o && o)
            {
                continue;
            }
            // Only public instance fields of the types listed below are made; other fields, arrays
            // included, are left as they are.
            Type t = f.FieldType;
            if (t == typeof(GameObject))
            {
                // Each new child is named after its field, which is the name the host shows and
                // finds it by.
                f.SetValue(component, Obj(f.Name, parent));
            }
            else if (t == typeof(Transform))
            {
                f.SetValue(component, Obj(f.Name, parent).transform);
            }
            else if (t == typeof(Sprite))
            {
                f.SetValue(component, GameData.Blank(f.Name));
            }
            else if (t == typeof(Text) || t == typeof(Image) || t == typeof(CanvasGroup) || t == typeof(SpriteRenderer) || t == typeof(ParticleSystem))
            {
                f.SetValue(component, Obj(f.Name, parent).AddComponent(t));
            }
        }
    }
}
