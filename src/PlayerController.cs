/*
 * Runs the round loop of an eight-seat auto-battler. Start builds the seats and GoToMainScene
 * shows the standings and checks for a finished game. ContinueGame awards gold and sends play to
 * the start, item or deck phase; each phase lets the AI act, then either hands the human's seat to
 * its controller or falls through to the next phase. GoToFightScene pairs players, runs the AI
 * fights and returns to the main scene through the human fight or WaitForAI. Living players sit in
 * players and eliminated ones in graveyard, moved there by CreatePlayerList, and both lists feed
 * the placement shown on the victory screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerController : MonoBehaviour {
   /// <summary>
   /// The seat whose ID equals this value is the human's; a value matching no seat, such as -1,
   /// leaves every seat to the AI.
   /// </summary>
   public static int PLAYER_ID = 0;
   public int round = 0;
   /// <summary>
   /// Number of finished auto games the scoreboard must reach before RestartAutoBattle stops and
   /// shows the card scores.
   /// </summary>
   private const int AI_ROUNDS = 100;

   [HideInInspector]
   public List<Player> players = new List<Player>();
   /// <summary>
   /// Eliminated players, kept with health set to minus the round they fell in so they can be
   /// sorted by elimination order.
   /// </summary>
   public List<Player> graveyard;

   public SynergyLibrary synergyLibrary;
   public LibraryDeck library;
   public GameObject sceneObject;
   public StartController startController;
   public ItemController itemController;
   public DeckController deckController;
   public FightingController fightingController;
   public AIController aiController;

   public Text roundText;
   public GameObject continueButton;
   public GameObject autoButton;

   [Header("Player list")]
   public TemplateRecycler playerTemplateList;
   public AIScoreboard aiScoreboard;

   [Header("Victory screen")]
   public GameObject victoryScreen;
   public Text victoryText;

   [Header("Testing")]
   public CardData[] testCards;
   public Boost testBoost;

   /// <summary>
   /// Guards StartAutoBattle against starting a second AiAutoBattle coroutine; RestartAutoBattle
   /// clears it.
   /// </summary>
   bool runningAutoBattles;

   private void Start() {
      players = new List<Player>();
      graveyard = new List<Player>();
      // Seats get IDs 0 to 7, so PLAYER_ID outside that range gives a game with no human seat.
      for (int i = 0; i < 8; i++) {
         Player player;
         if (i == PLAYER_ID) {
            player = new Player(i, "Player");
            player.deck.FillDefault(player.level);
            player.hand.FillDefault(DeckController.HAND_SIZE);

            // The AI scoreboard objects are destroyed only when a human seat is created.
            Destroy(aiScoreboard.gameNumberText.gameObject);
            Destroy(aiScoreboard.preferenceList.gameObject);
            Destroy(aiScoreboard.gameObject);
         } else {
            player = new Player(i, "AI " + i);
         }

         players.Add(player);
      }
      // Without a human seat, the scoreboard is set up to track the all-AI game.
      if (!players.Exists(x => x.ID == PLAYER_ID)) {
         aiScoreboard.SetupPlayers(players);
      }

      CreatePlayerList(players);
      continueButton.SetActive(true);
      // The auto button appears only for the exact value -1.
      autoButton.SetActive(PLAYER_ID == -1);
      victoryScreen.SetActive(false);
      
      GoToMainScene();
   }

   public void GoToMainScene() {
      // round is zero-based and is increased in ContinueGame, so the label shows one more.
      roundText.text = "ROUND:  " + (round + 1);
      // CreatePlayerList also moves dead players into the graveyard, so the counts checked below
      // cover survivors only.
      CreatePlayerList(players);

      sceneObject.SetActive(true);
      startController.Leave();
      itemController.Leave();
      deckController.Leave();
      fightingController.Leave();

      // One survivor ends the game. The graveyard is sorted with the latest elimination first, so
      // graveyard index i means place i + 2; with no human in the graveyard the AI-won text is
      // shown.
      if (players.Count == 1) {
         if (players[0].ID == PLAYER_ID) {
            ShowVictoryScreen(1);
            return;
         }

         bool foundPlayer = false;
         for (int i = 0; i < graveyard.Count; i++) {
            if (graveyard[i].ID == PLAYER_ID && !graveyard[i].IsAlive()) {
               ShowVictoryScreen(i + 2);
               foundPlayer = true;
            }
         }

         if (!foundPlayer) {
            ShowVictoryScreen(0);
         }
      } else {
         // With several survivors, an eliminated human gets place survivors + index + 1; for
         // example, 3 survivors and the human at index 0 gives 4th.
         for (int i = 0; i < graveyard.Count; i++) {
            if (graveyard[i].ID == PLAYER_ID) {
               ShowVictoryScreen(players.Count + i + 1);
            }
         }
      }
   }

   public void ContinueGame() {
      // The counter rises before gold is awarded: the first call gives round 1 and awards for 2.
      round++;
      AwardRoundGold(round + 1);

      // Round 1 opens the start phase, rounds 4, 7, 10 and so on open the item phase, and every
      // other round opens the deck phase.
      if (round == 1) {
         GoToStartScene();
      } else if (round % 3 == 1) {
         GoToItemScene();
      } else {
         GoToDeckScene();
      }
   }

   public void GoToStartScene() {
      int playerPosition = -1;
      for (int i = 0; i < players.Count; i++) {
         if (players[i].ID == PLAYER_ID) {
            playerPosition = i;
            break;
         }
      }
      // AI start choices run whether or not a human seat exists.
      aiController.AI_SetStartSelection();

      if (playerPosition != -1) {
         library.FillStartSelection(startController.cardSelection, startController.itemSelection);
         sceneObject.SetActive(false);
         startController.Setup(players[playerPosition]);
         itemController.Leave();
         deckController.Leave();
         fightingController.Leave();
      } else {
         // With no human seat the phase is skipped and play moves on to the deck phase.
         GoToDeckScene();
      }
   }

   public void GoToItemScene() {
      int playerPosition = -1;
      for (int i = 0; i < players.Count; i++) {
         if (players[i].ID == PLAYER_ID) {
            playerPosition = i;
            break;
         }
      }
      // Both drafts are filled before AI_UpdateItems, sized by the number of survivors and the
      // round.
      library.FillDraft(itemController.itemDraft1, players.Count, round);
      library.FillDraft(itemController.itemDraft2, players.Count, round);
      aiController.AI_UpdateItems(false, 1);

      if (playerPosition != -1) {
         sceneObject.SetActive(false);
         startController.Leave();
         itemController.Setup(players[playerPosition], 2, playerPosition % 2 == 0);
         deckController.Leave();
         fightingController.Leave();
      } else {
         GoToDeckScene();
      }
   }

   public void GoToDeckScene() {
      int playerPosition = -1;

      // No break here, because every player's market is refilled in this loop.
      for (int i = 0; i < players.Count; i++) {
         if (players[i].ID == PLAYER_ID) {
            playerPosition = i;
         }
         library.FillMarket(players[i].market, players[i].level, players[i].lockMarket, false);
         // A locked market is passed to FillMarket as locked and then unlocked, so a lock holds
         // for one refill.
         if (players[i].lockMarket) {
            players[i].lockMarket = false;
         }
      }
      library.ShufflePool();
      aiController.AI_UpdateDeck();

      if (playerPosition != -1) {
         sceneObject.SetActive(false);
         startController.Leave();
         itemController.Leave();
         deckController.Setup(players[playerPosition]);
         fightingController.Leave();
      } else {
         GoToFightScene();
      }

   }

   public void GoToFightScene() {
      List<Matchup> matchups = new List<Matchup>();

      // Shuffling first means players face new neighbours each round; consecutive pairs fight.
      players.Shuffle();

      Matchup playerMatchup = null;
      for (int i = 0; i < players.Count; i += 2) {
         if (i + 1 < players.Count) {
            // Whichever side holds the human becomes player1 of the human matchup.
            if (players[i].ID == PLAYER_ID) {
               playerMatchup = new Matchup { player1 = players[i], player2 = players[i + 1] };
            } else if (players[i + 1].ID == PLAYER_ID) {
               playerMatchup = new Matchup { player1 = players[i + 1], player2 = players[i] };
            } else {
               matchups.Add(new Matchup { player1 = players[i], player2 = players[i + 1] });
            }
         } else {
            // With an odd count, the last player faces a zero-health ghost with ID -99 that copies
            // players[0]'s deck and level. With 5 players, index 4 meets a copy of index 0.
            Player ghost = new Player(-99, "GHOST") {
               deck = players[0].deck,
               level = players[0].level,
               health = 0
            };

            if (players[i].ID == PLAYER_ID) {
               playerMatchup = new Matchup { player1 = players[i], player2 = ghost };
            } else { 
               matchups.Add(new Matchup { player1 = players[i], player2 = ghost });
            }
         }
      }

      for (int i = 0; i < matchups.Count; i++) {
         aiController.AI_Fight(matchups[i], i);
      }

      if (playerMatchup != null) {
         sceneObject.SetActive(false);
         startController.Leave();
         itemController.Leave();
         deckController.Leave();
         fightingController.Player_Setup(playerMatchup.player1, playerMatchup.player2);
      } else {
         // With no human fight, the main scene returns only after the AI fights finish.
         StartCoroutine(WaitForAI());
      }
   }

   IEnumerator WaitForAI() {
      // Waits one frame, then polls each AI fighting controller in turn until its running flag is
      // false.
      yield return null;
      for (int i = 0; i < aiController.aiFightingControllers.Length; i++) {
         while (aiController.aiFightingControllers[i].running)
            yield return null;
      }

      GoToMainScene();
   }

   public void CreatePlayerList(List<Player> playerList) {
      playerTemplateList.Clear();
      // Shuffling before the sort by descending health puts tied players in random order.
      playerList.Shuffle();
      playerList.Sort((x, y) => y.health - x.health);

      for (int i = 0; i < playerList.Count; i++) {
         // A dead player gets health minus the current round, returns its deck, hand and market to
         // the library and moves to the graveyard; i is decreased because RemoveAt shifts the next
         // player into slot i.
         if (!playerList[i].IsAlive()) {
            playerList[i].health = -round;
            library.ReturnDeck(playerList[i].deck);
            library.ReturnDeck(playerList[i].hand);
            library.ReturnDeck(playerList[i].market);
            graveyard.Add(playerList[i]);
            playerList.RemoveAt(i);
            i--;
         } else {
            playerTemplateList.CreateEntry<PlayerEntry>().SetInfo(playerList[i], synergyLibrary.GetSynergies(playerList[i].deck.cards));
         }
      }

      // Ascending order puts the most negative health first, which is the latest elimination,
      // listed just below the survivors.
      graveyard.Sort((x, y) => x.health - y.health);

      for (int i = 0; i < graveyard.Count; i++) {
         playerTemplateList.CreateEntry<PlayerEntry>().SetInfo(graveyard[i], synergyLibrary.GetSynergies(graveyard[i].deck.cards));
      }
   }

   /// <summary>
   /// The parameter shadows the round field. Gold is min(round, 7 + round / 6, 10): round 2 gives
   /// 2, round 9 gives 8 and round 24 gives 10.
   /// </summary>
   public void AwardRoundGold(int round) {
      for (int i = 0; i < players.Count; i++) {
         players[i].ChangeMoney(Mathf.Min(round, 7 + round / 6, 10));
         players[i].ChangeExp(DeckController.EXP_EACH_TURN);

         // Only AI seats get a hand-size bonus: 3 or more cards give +1, 6 or more +2, 9 or more
         // +3.
         if (players[i].ID != PLAYER_ID) {
            if (players[i].hand.Count >= 9) {
               players[i].ChangeMoney(3);
            } else if (players[i].hand.Count >= 6) {
               players[i].ChangeMoney(2);
            } else if (players[i].hand.Count >= 3) {
               players[i].ChangeMoney(1);
            }
         }
      }
   }

   // 0 to show that AI won
   private void ShowVictoryScreen(int playerPos) {
      // Hiding the continue button stops play after a finished game.
      continueButton.SetActive(false);
      victoryScreen.SetActive(true);

      if (playerPos == 0) {
         victoryText.text = "AI has won";
      } else if (playerPos > 4) {
         victoryText.text = playerPos + "th place.\nToo bad";
      } else if (playerPos == 4) {
         victoryText.text = "4th place.\nNice";
      } else if (playerPos == 3) {
         victoryText.text = "3rd place.\nNice";
      } else if (playerPos == 2) {
         victoryText.text = "2nd place.\nNice";
      } else {
         victoryText.text = "1th place!\nAmazing!";
      }
   }

   /// <summary>
   /// Returns the graveyard to players, scores the finished game, resets round, players and cards,
   /// then starts another game until AI_ROUNDS games are counted.
   /// </summary>
   public void RestartAutoBattle() {
      players.AddRange(graveyard);
      graveyard.Clear();

      // Scores are collected before ResetScore clears each player's results.
      aiScoreboard.CollectScore(players);
      round = 0;
      for (int i = 0; i < players.Count; i++) {
         players[i].ResetScore();
      }
      library.ResetCards();
      // Cleared before StartAutoBattle so its guard lets the next game start.
      runningAutoBattles = false;
      continueButton.SetActive(true);
      victoryScreen.SetActive(false);

      if (aiScoreboard.totalRounds >= AI_ROUNDS) {
         aiScoreboard.ShowCardScore();
      } else {
         Debug.Log("Time for game " + aiScoreboard.totalRounds);
         StartAutoBattle();
      }
   }

   public void StartAutoBattle() {
      if (!runningAutoBattles) {
         runningAutoBattles = true;
         StartCoroutine(AiAutoBattle());
      }
   }

   IEnumerator AiAutoBattle() {
      // Each pass plays one round; GoToMainScene removes the dead, so the loop ends at one
      // survivor.
      while (players.Count > 1) {
         ContinueGame();
         yield return StartCoroutine(WaitForAI());
      }
   }
}

/// <summary>
/// Pairs two players for one fight; in the human's matchup, player1 is the human.
/// </summary>
[System.Serializable]
public class Matchup {
   public Player player1;
   public Player player2;
}
