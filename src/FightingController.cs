/*
 * Runs an automatic fight between two players, each fielding a top and a bottom fighter drawn from
 * a shuffled deck of cards, items and synergy buffs. Each setup method builds the decks and clears
 * the slots. Player_Setup then waits for Fight, while AI_Setup and Test_Setup start at once
 * without animation. OuterFightLoop places the starting fighters, then runs FightLoop, where the
 * timeline picks who acts and each dead fighter is replaced from its side's deck. It ends in
 * WinHandling. All these steps share both decks, the remaining-fighter counts, the item-disable
 * counters and the animate and testMode flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class FightingController : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds after an animated basic attack before the next turn.
    /// </summary>
    public const float BASIC_ATTACK_TIME = 0.12f;

    /// <summary>
    /// Each side's draw pile. SetupDecks rebuilds it, and after a win WinHandling uses the winner's
    /// pile to hold survivors for the loss count.
    /// </summary>
    public Deck<IShuffleable> leftShuffle = new Deck<IShuffleable>();
    public Deck<IShuffleable> rightShuffle = new Deck<IShuffleable>();

    public FightingAnimator animator;
    public SynergyLibrary synergyLibrary;
    public Timeline timeline;
    public FightResultScreen resultScreen;
    public AIScoreboard aiScoreboard;

    [Header("Left side")]
    public Fighter leftTop;
    public Fighter leftBot;
    public SynergyUI leftSynergy;
    /// <summary>
    /// Fighters the left side still has in play or in its deck: set from the card count, raised by
    /// synergy spawns and lowered by each death.
    /// </summary>
    int leftCount = 0;

    [Header("Right side")]
    public Fighter rightTop;
    public Fighter rightBot;
    public SynergyUI rightSynergy;
    int rightCount = 0;

    /// <summary>
    /// Keeps Fight from starting a second fight loop while one runs.
    /// </summary>
    public bool running = false;
    bool leftWon = false;
    Player playerLeft;
    Player playerRight;
    /// <summary>
    /// Items still to be disabled on each side. Each counter is set from the opposing side's
    /// synergy boost, so the left synergy fills disableItemsRight.
    /// </summary>
    int disableItemsLeft;
    int disableItemsRight;
    bool animate = true;
    bool testMode = false;
    int turns = 0;
    /// <summary>
    /// Animated setup: shows names, levels and health, builds the decks and clears the slots, but
    /// the fight itself starts only from Fight.
    /// </summary>
    public void Player_Setup(Player player1, Player player2)
    {
        animate = true;
        testMode = false;

        playerLeft = player1;
        animator.leftPlayerName.text = player1.playerName;
        animator.leftLevelText.text = "Level: " + player1.level.ToString();
        animator.leftPlayerHealth.text = player1.health.ToString();

        playerRight = player2;
        animator.rightPlayerName.text = player2.playerName;
        animator.rightLevelText.text = "Level: " + player2.level.ToString();
        animator.rightPlayerHealth.text = player2.health.ToString();
        
        SetupDecks(player1.deck.cards, player1.inventory.cards, player2.deck.cards, player2.inventory.cards);

        animator.realFightScene.SetActive(true);
        animator.sceneObject.SetActive(true);

        ResetScene();
    }

    public void AI_Setup(Player player1, Player player2)
    {
        animate = false;
        testMode = false;
        playerLeft = player1;
        playerRight = player2;
        SetupDecks(player1.deck.cards, player1.inventory.cards, player2.deck.cards, player2.inventory.cards);
        ResetScene();
        StartCoroutine(OuterFightLoop());
    }

    /// <summary>
    /// Only the top slots are filled here, with testBoost on the left and an empty boost on the
    /// right. leftFirst picks their timeline offsets in SetupTestFighters.
    /// </summary>
    public void Test_Setup(Player player1, Player player2, Boost testBoost, bool leftFirst)
    {
        animate = false;
        testMode = true;
        playerLeft = player1;
        playerRight = player2;
        SetupDecks(player1.deck.cards, player1.inventory.cards, player2.deck.cards, player2.inventory.cards);
        ResetScene();
        SetupTestFighters(testBoost, leftFirst);
        StartCoroutine(OuterFightLoop());
    }

    public void ResetScene()
    {
        // Every slot is set to no card, no items and an empty boost before any fighter is drawn.
        leftTop.SetCard(null, new List<Item>(), new Boost(), animate, false);
        leftBot.SetCard(null, new List<Item>(), new Boost(), animate, false);
        rightTop.SetCard(null, new List<Item>(), new Boost(), animate, false);
        rightBot.SetCard(null, new List<Item>(), new Boost(), animate, false);
        if (animate)
        {
            resultScreen.Hide();
            animator.fightButton.SetActive(true);
        }
    }

    public void Leave()
    {
        animator.realFightScene.SetActive(false);
        animator.sceneObject.SetActive(false);
    }
    

    void SetupDecks(List<Card> leftCards, List<Item> leftItems, List<Card> rightCards, List<Item> rightItems)
    {
        // RemoveAll works on the players' own lists, so null entries leave the decks themselves,
        // not a copy.
        leftCards.RemoveAll(x => x == null);
        rightCards.RemoveAll(x => x == null);

        leftCount = leftCards.Count;
        rightCount = rightCards.Count;

        if (animate)
        {
            animator.leftTeamLife.Setup(leftCount);
            animator.rightTeamLife.Setup(rightCount);
        }
        

        leftSynergy.UpdateSynergy(playerLeft.deck, testMode);
        rightSynergy.UpdateSynergy(playerRight.deck, testMode);

        leftShuffle.ResetDeck();
        rightShuffle.ResetDeck();

        for (int i = 0; i < leftCards.Count; i++)
        {
            leftShuffle.Add(leftCards[i]);
        }
        // Items and synergy buffs join a deck only when that side has at least one card. A side
        // without cards keeps an empty deck and leaves the disable counter it would set unchanged.
        if (leftCards.Count > 0)
        {
            for (int i = 0; i < leftItems.Count; i++)
            {
                leftShuffle.Add(leftItems[i]);
            }

            Boost leftSynergyBoost = leftSynergy.RetrieveBoost();
            // The left synergy's item-disable count applies to the right side's draws.
            disableItemsRight = leftSynergyBoost.disableItems;
            for (int i = 0; i < leftSynergyBoost.buffs.Count; i++)
            {
                leftShuffle.Add(new Item(leftSynergyBoost.buffs[i]));
            }
        }
        
        for (int i = 0; i < rightCards.Count; i++)
        {
            rightShuffle.Add(rightCards[i]);
        }
        if (rightCards.Count > 0)
        {
            for (int i = 0; i < rightItems.Count; i++)
            {
                rightShuffle.Add(rightItems[i]);
            }

            Boost rightSynergyBoost = rightSynergy.RetrieveBoost();
            disableItemsLeft = rightSynergyBoost.disableItems;
            for (int i = 0; i < rightSynergyBoost.buffs.Count; i++)
            {
                rightShuffle.Add(new Item(rightSynergyBoost.buffs[i]));
            }
        }


        // After shuffling, the list is rotated one step at a time, last entry to the front, until
        // the last entry is a Card; the cyclic order is kept. firstIndex stays at the original
        // count, so it always points at the last entry. Example: [Card A, Item, Card B, Item]
        // rotates once to [Item, Card A, Item, Card B].
        leftShuffle.cards.Shuffle();
        int firstIndex = leftShuffle.cards.Count;
        if (leftCards.Count > 0)
        {
            do
            {
                IShuffleable top = leftShuffle.cards[firstIndex - 1];
                leftShuffle.cards.RemoveAt(firstIndex - 1);
                leftShuffle.cards.Insert(0, top);
            }
            while (leftShuffle.cards[firstIndex - 1].GetType() != typeof(Card));
        }


        rightShuffle.cards.Shuffle();
        firstIndex = rightShuffle.cards.Count;
        if (rightCards.Count > 0)
        {
            do
            {
                IShuffleable top = rightShuffle.cards[firstIndex - 1];
                rightShuffle.cards.RemoveAt(firstIndex - 1);
                rightShuffle.cards.Insert(0, top);
            }
            while (rightShuffle.cards[firstIndex - 1].GetType() != typeof(Card));
        }
    }

    public void Fight()
    {
        if (running)
        {
            return;
        }

        StartCoroutine(OuterFightLoop());
    }

    /// <summary>
    /// Starting fighters must be placed and set up before FightLoop asks the timeline for turns.
    /// Test mode skips this step because SetupTestFighters has already placed them. running clears
    /// only after results are handled.
    /// </summary>
    IEnumerator OuterFightLoop()
    {
        running = true;
        if (animate)
        {
            animator.fightButton.SetActive(false);
        }

        if (!testMode)
        {
            yield return StartCoroutine(SetupStartFighters());
        }

        yield return StartCoroutine(FightLoop());

        if (animate)
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return StartCoroutine(WinHandling());

        running = false;
    }

    IEnumerator FightLoop()
    {
        // If the timeline already reports a winner, the result is set and no turn is played.
        if (timeline.HasLeftWon())
        {
            leftWon = true;
            yield break;
        }
        else if (timeline.HasRightWon())
        {
            leftWon = false;
            yield break;
        }
        turns = 0;
        while (true)
        {
            // Each turn, regeneration heals the active fighter and poison damages it first; then
            // it either spends a stun count or acts.
            Fighter activeFighter = timeline.NextFighter();

            activeFighter.HealDamage(activeFighter.boost.healthRegeneration, animate);

            if (activeFighter.poison > 0)
            {
                Debug.Log("Poison damage: " + activeFighter.poison);
                activeFighter.TakeDamage(activeFighter.poison, animate);
            }
            if (activeFighter.stun > 0 && activeFighter.IsAlive())
            {
                // A stunned fighter loses its action and one stun count; one that poison has killed
                // is replaced below.
                activeFighter.SetStun(activeFighter.stun - 1, animate);
            }
            else
            {
                activeFighter.SetStun(activeFighter.stun, false);

                // allies[0] is always the active fighter itself; enemies holds the living opposing
                // fighters, the facing one first.
                FindOpponents(activeFighter);

                // Poison may have killed the fighter this turn, in which case it does not act.
                if (activeFighter.allies[0].IsAlive())
                {
                    // In test mode the left fighters add damage to playerLeft's score instead of
                    // hitting, while the right ones attack normally.
                    if (testMode && (activeFighter.fightPosition == Fighter.FightPosition.LEFT_BOT || activeFighter.fightPosition == Fighter.FightPosition.LEFT_TOP))
                    {
                        ScoreAttack(activeFighter, playerLeft);
                    }
                    else
                    {
                        float delay = AttackAction(activeFighter);
                        if (animate && delay > 0f)
                        {
                            yield return new WaitForSeconds(delay);
                        }
                    }
                }

                bool fightEnd = false;
                // waited lets a single death pause cover every death in the same turn.
                bool waited = false;
                // The active fighter is checked first, then each enemy. A dead one is replaced
                // from its deck and the loop waits for its setup, or the fight ends when the
                // timeline reports a winner.
                if (!activeFighter.allies[0].IsAlive())
                {
                    if (animate && !waited)
                    {
                        waited = true;
                        yield return new WaitForSeconds(FighterAnimation.DEATH_TIME);
                    }
                    if (AddNewFighter(activeFighter.allies[0]))
                    {
                        while (!activeFighter.allies[0].setupComplete)
                        {
                            yield return null;
                        }
                    }
                    else if (timeline.HasLeftWon())
                    {
                        leftWon = true;
                        fightEnd = true;
                        break;
                    }
                    else if (timeline.HasRightWon())
                    {
                        leftWon = false;
                        fightEnd = true;
                        break;
                    }
                }
                // enemies was filled before the attack, so it names the fighters alive then. A
                // break here leaves only this for loop, and fightEnd carries it out of the while.
                for (int i = 0; i < activeFighter.enemies.Count; i++)
                {
                    if (!activeFighter.enemies[i].IsAlive())
                    {
                        if (animate && !waited)
                        {
                            waited = true;
                            yield return new WaitForSeconds(FighterAnimation.DEATH_TIME);
                        }
                        if (AddNewFighter(activeFighter.enemies[i]))
                        {
                            while (!activeFighter.enemies[i].setupComplete)
                            {
                                yield return null;
                            }
                        }
                        else if (timeline.HasLeftWon())
                        {
                            leftWon = true;
                            fightEnd = true;
                            break;
                        }
                        else if (timeline.HasRightWon())
                        {
                            leftWon = false;
                            fightEnd = true;
                            break;
                        }
                    }
                }

                if (fightEnd)
                {
                    break;
                }
                turns++;
                // The counter resets after logging, so a stuck fight logs an error every 500 turns
                // and goes on. In test mode it only goes on counting. An unanimated fight never
                // waits, so a stuck one gives up the frame here and goes on in the next.
                if (turns > 500)
                {
                    if (!testMode)
                    {
                        turns = 0;
                        Debug.LogError("Fight took over 500 turns to complete!");
                    }
                    if (!animate)
                    {
                        yield return null;
                    }
                }
            }
        }
    }

    IEnumerator SetupStartFighters()
    {
        // Each slot is filled only while its side's deck has entries, in the order left top, left
        // bottom, right top, right bottom.
        timeline.Reset();

        if (leftShuffle.Count > 0)
        {
            DrawNextFighter(leftTop, leftSynergy, leftShuffle);
            timeline.AddFighter(leftTop, -1f);
        }
        if (leftShuffle.Count > 0)
        {
            DrawNextFighter(leftBot, leftSynergy, leftShuffle);
            timeline.AddFighter(leftBot, -1f);
        }
        if (rightShuffle.Count > 0)
        {
            DrawNextFighter(rightTop, rightSynergy, rightShuffle);
            timeline.AddFighter(rightTop, -1f);
        }
        if (rightShuffle.Count > 0)
        {
            DrawNextFighter(rightBot, rightSynergy, rightShuffle);
            timeline.AddFighter(rightBot, -1f);
        }


        // Facing fighters trade pierce values: each gets an empty boost plus the armor and shield
        // pierce of the fighter across from it.
        leftTop.AddBoost(new Boost(), rightTop.boost.armorPierce, rightTop.boost.shieldPierce, animate);
        leftBot.AddBoost(new Boost(), rightBot.boost.armorPierce, rightBot.boost.shieldPierce, animate);
        rightTop.AddBoost(new Boost(), leftTop.boost.armorPierce, leftTop.boost.shieldPierce, animate);
        rightBot.AddBoost(new Boost(), leftBot.boost.armorPierce, leftBot.boost.shieldPierce, animate);

        
        // Synergy spawns go to index 0 of the deck after the opening draws, so they never fill the
        // opening slots. Their level comes from the player's level: 7 or more gives 3, 5 or 6
        // gives 2, lower gives 1. Example: a level 6 player spawns level 2 cards.
        Boost leftSynergyBoost = leftSynergy.RetrieveBoost();
        for (int i = 0; i < leftSynergyBoost.spawns.Count; i++)
        {
            int level = playerLeft.level >= 7 ? 3 : (playerLeft.level >= 5 ? 2 : 1);
            leftShuffle.cards.Insert(0, new Card(level, leftSynergyBoost.spawns[i]));
            leftCount++;
            if (animate)
            {
                animator.leftTeamLife.AddMember();
            }
        }

        Boost rightSynergyBoost = rightSynergy.RetrieveBoost();
        for (int i = 0; i < rightSynergyBoost.spawns.Count; i++)
        {
            int level = playerRight.level >= 7 ? 3 : (playerRight.level >= 5 ? 2 : 1);
            rightShuffle.cards.Insert(0, new Card(level, rightSynergyBoost.spawns[i]));
            rightCount++;
            if (animate)
            {
                animator.rightTeamLife.AddMember();
            }
        }

        // The fight waits until all four slots report setupComplete.
        while (!leftTop.setupComplete)
        {
            yield return null;
        }
        while (!leftBot.setupComplete)
        {
            yield return null;
        }
        while (!rightTop.setupComplete)
        {
            yield return null;
        }
        while (!rightBot.setupComplete)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Opposing fighters are listed facing one first. While it lives, a top fighter targets the
    /// opposing top and a bottom fighter the opposing bottom, and AttackAction's splash goes to the
    /// other.
    /// </summary>
    void FindOpponents(Fighter fighter)
    {
        fighter.allies.Clear();
        fighter.enemies.Clear();
        fighter.allies.Add(fighter);
        switch (fighter.fightPosition)
        {
            case Fighter.FightPosition.LEFT_TOP:
                if (leftBot.IsAlive())
                {
                    fighter.allies.Add(leftBot);
                }
                if (rightTop.IsAlive())
                {
                    fighter.enemies.Add(rightTop);
                }
                if (rightBot.IsAlive())
                {
                    fighter.enemies.Add(rightBot);
                }
                break;
            case Fighter.FightPosition.LEFT_BOT:
                if (leftTop.IsAlive())
                {
                    fighter.allies.Add(leftTop);
                }
                if (rightBot.IsAlive())
                {
                    fighter.enemies.Add(rightBot);
                }
                if (rightTop.IsAlive())
                {
                    fighter.enemies.Add(rightTop);
                }
                break;
            case Fighter.FightPosition.RIGHT_TOP:
                if (rightBot.IsAlive())
                {
                    fighter.allies.Add(rightBot);
                }
                if (leftTop.IsAlive())
                {
                    fighter.enemies.Add(leftTop);
                }
                if (leftBot.IsAlive())
                {
                    fighter.enemies.Add(leftBot);
                }
                break;
            case Fighter.FightPosition.RIGHT_BOT:
                if (rightTop.IsAlive())
                {
                    fighter.allies.Add(rightTop);
                }
                if (leftBot.IsAlive())
                {
                    fighter.enemies.Add(leftBot);
                }
                if (leftTop.IsAlive())
                {
                    fighter.enemies.Add(leftTop);
                }
                break;

        }
    }
    
    /// <summary>
    /// Returns false only when the dead fighter's side has an empty deck and the timeline reports
    /// the opposing side as winner. Otherwise it returns true, whether or not a new fighter was
    /// drawn.
    /// </summary>
    bool AddNewFighter(Fighter deadFighter)
    {
        if (deadFighter.fightPosition == Fighter.FightPosition.LEFT_TOP || deadFighter.fightPosition == Fighter.FightPosition.LEFT_BOT)
        {
            leftCount--;
            if (leftShuffle.Count > 0)
            {
                // The dead fighter's death buffs enter its own side's deck as items at index 0
                // before the next draw.
                for (int i = 0; i < deadFighter.boost.deathBuffs.Count; i++)
                {
                    leftShuffle.cards.Insert(0, new Item(deadFighter.boost.deathBuffs[i]));
                }
                DrawNextFighter(deadFighter, leftSynergy, leftShuffle);
                timeline.AddFighter(deadFighter, -1f);
            }
            else
            {
                if (timeline.HasRightWon())
                {
                    leftWon = false;
                    return false;
                }
            }
        }
        else
        {
            rightCount--;
            if (rightShuffle.Count > 0)
            {
                for (int i = 0; i < deadFighter.boost.deathBuffs.Count; i++)
                {
                    rightShuffle.cards.Insert(0, new Item(deadFighter.boost.deathBuffs[i]));
                }
                DrawNextFighter(deadFighter, rightSynergy, rightShuffle);
                timeline.AddFighter(deadFighter, -1f);
            }
            else
            {
                if (timeline.HasLeftWon())
                {
                    leftWon = true;
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Draws entries until it reaches a Card, and every item drawn on the way goes to that fighter.
    /// testBoost is used only in test mode.
    /// </summary>
    void DrawNextFighter(Fighter fighter, SynergyUI synergy, Deck<IShuffleable> shuffle, Boost testBoost = null)
    {
        Card card = null;
        List<Item> items = new List<Item>();
        do
        {
            IShuffleable next = shuffle.Draw();
            if (next.GetType() == typeof(Item))
            {
                Item item = (Item)next;
                // The disabled mark is cleared on each draw and set again while the side's counter
                // lasts: non-buff items are disabled and counted down, buffs never are. Example:
                // with disableItemsLeft at 2, the first two non-buff items any left fighter draws
                // are disabled, later ones are not.
                item.isDisabled = false;
                if (fighter.fightPosition == Fighter.FightPosition.LEFT_TOP || fighter.fightPosition == Fighter.FightPosition.LEFT_BOT)
                {
                    if (disableItemsLeft > 0 && !item.data.isBuff)
                    {
                        disableItemsLeft -= 1;
                        item.isDisabled = true;
                    }
                }
                else
                {
                    if (disableItemsRight > 0 && !item.data.isBuff)
                    {
                        disableItemsRight -= 1;
                        item.isDisabled = true;
                    }
                }
                items.Add(item);
            }
            else
            {
                card = (Card)next;
            }
        }
        while (card == null);
        if (!testMode)
        {
            // Outside test mode the fighter gets the synergy boost matching its card's team and
            // school.
            Boost synergyBoost = synergy.RetrieveBoost(card.data.team, card.data.school);
            fighter.SetCard(card, items, synergyBoost, animate, testMode);
        }
        else
        {
            fighter.SetCard(card, items, testBoost, animate, testMode);
        }
        

        // The new fighter and the one facing it refresh each other's armor and shield pierce, as
        // at the start of the fight.
        switch (fighter.fightPosition)
        {
            case Fighter.FightPosition.LEFT_TOP:
                fighter.AddBoost(new Boost(), rightTop.boost.armorPierce, rightTop.boost.shieldPierce, animate);
                rightTop.AddBoost(new Boost(), fighter.boost.armorPierce, fighter.boost.shieldPierce, animate);
                break;
            case Fighter.FightPosition.LEFT_BOT:
                fighter.AddBoost(new Boost(), rightBot.boost.armorPierce, rightBot.boost.shieldPierce, animate);
                rightBot.AddBoost(new Boost(), fighter.boost.armorPierce, fighter.boost.shieldPierce, animate);
                break;
            case Fighter.FightPosition.RIGHT_TOP:
                fighter.AddBoost(new Boost(), leftTop.boost.armorPierce, leftTop.boost.shieldPierce, animate);
                leftTop.AddBoost(new Boost(), fighter.boost.armorPierce, fighter.boost.shieldPierce, animate);
                break;
            case Fighter.FightPosition.RIGHT_BOT:
                fighter.AddBoost(new Boost(), leftBot.boost.armorPierce, leftBot.boost.shieldPierce, animate);
                leftBot.AddBoost(new Boost(), fighter.boost.armorPierce, fighter.boost.shieldPierce, animate);
                break;
        }
    }

    IEnumerator WinHandling()
    {
        if (testMode)
        {
            // In test mode the score shrinks by the left top fighter's health distance from zero,
            // relative to eleven times its maximum. Example: max health 100 and health -22 give 1
            // - 22/1100 = 0.98, so a score of 500 becomes 490.
            float testFactor = 1f - (Mathf.Abs(leftTop.health) / (leftTop.maxHealth * 11f));
            playerLeft.testScore = Mathf.RoundToInt(playerLeft.testScore * testFactor);

            leftSynergy.ClearList(testMode);
            rightSynergy.ClearList(testMode);

            yield break;
        }
        // Every fighter still alive on the timeline adds its card data to the winner's deck, which
        // CalculateResults then counts for the loss.
        Deck<IShuffleable> winnerShuffle = leftWon ? leftShuffle : rightShuffle;
        for (int i = 0; i < timeline.fighters.Count; i++)
        {
            if (timeline.fighters[i].IsAlive())
            {
                winnerShuffle.Add(timeline.fighters[i].cardData);
            }
        }

        resultScreen.CalculateResults(playerLeft, playerRight, leftWon, winnerShuffle, animate);
        if (aiScoreboard)
        {
            // Both scoreboard calls take the winner's deck first and the loser's second.
            aiScoreboard.CollectSynergyScore(leftWon ? playerLeft.deck : playerRight.deck, leftWon ? playerRight.deck : playerLeft.deck);
            aiScoreboard.CollectCardScore(leftWon ? playerLeft.deck : playerRight.deck, leftWon ? playerRight.deck : playerLeft.deck);
        }
        if (animate)
        {
            animator.leftPlayerHealth.text = playerLeft.health.ToString();
            animator.rightPlayerHealth.text = playerRight.health.ToString();
            yield return new WaitForSeconds(1f);
        }
    }

    
    float AttackAction(Fighter attacker)
    {
        // A fighter that can cast uses its spell, and the spell duration becomes the delay.
        // Otherwise it gains mana unless powered up, hits the first enemy and may splash the
        // second. Without animation it always returns 0.
        if (attacker.CanUseMagic())
        {
            attacker.UseMagic(animate);
            if (animate)
            {
                return attacker.cardData.data.spell.duration;
            }
        }
        else
        {
            if (!attacker.poweredUp)
            {
                attacker.GenerateMana(animate);
            }
            
            attacker.BasicAttack(attacker.enemies[0], animate);
            // Random.Range with ints excludes 100, so roll runs from 0 to 99 and splash is a
            // percent chance: splash 30 hits the second enemy on rolls 0 to 29.
            int roll = Random.Range(0, 100);
            if (attacker.enemies.Count > 1 && roll < attacker.boost.splash)
            {
                attacker.BasicAttack(attacker.enemies[1], animate);
            }
            if (animate)
            {
                return BASIC_ATTACK_TIME;
            }
        }
        return 0f;
    }

    void SetupTestFighters(Boost testBoost, bool leftFirst)
    {
        timeline.Reset();

        // leftFirst gives the left top fighter offset 0 and the right top 0.25, or the reverse.
        // Only the top slots are filled.
        float adv = leftFirst ? 0f : 0.25f;
        DrawNextFighter(leftTop, leftSynergy, leftShuffle, testBoost);
        timeline.AddFighter(leftTop, adv);

        adv = leftFirst ? 0.25f : 0f;
        DrawNextFighter(rightTop, rightSynergy, rightShuffle, new Boost());
        timeline.AddFighter(rightTop, adv);
    }

    /// <summary>
    /// Used in test mode for left fighters. Spells are cast with the tester passed in. Otherwise
    /// the damage the first enemy would take, with a percent crit roll, is added to the tester's
    /// score instead of being dealt.
    /// </summary>
    void ScoreAttack(Fighter attacker, Player tester)
    {
        if (attacker.CanUseMagic())
        {
            attacker.UseMagic(false, tester);
        }
        else
        {
            if (!attacker.poweredUp)
            {
                attacker.GenerateMana(animate);
            }
            bool crit = Random.Range(0, 100) < attacker.boost.crit;
            tester.testScore += attacker.CalculateDamage(attacker.enemies[0], crit);
        }
    }
}
