/*
 * Keeps results across games and draws them into recycled UI rows: mean points per player, the win
 * rate of each synergy color per team or school, and a net win tally per card. SetupPlayers resets
 * players and rounds and rebuilds the preference rows. CollectScore and CollectSynergyScore then
 * look rows up by id and color with List.Find, so those rows must exist. A preference id is the
 * team value, or the school value plus 100, so both kinds share one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AIScoreboard : MonoBehaviour
{
    /// <summary>
    /// One row per player; score sums the points from every CollectScore call.
    /// </summary>
    private class PlayerScoreTuple
    {
        public string name;
        public int id;
        public int score;
    }

    /// <summary>
    /// One row per color of a team or school boost; CollectSynergyScore counts wins and losses, and
    /// CollectScore refreshes percentWin from them.
    /// </summary>
    private class PreferenceScoreTuple
    {
        public int id;
        public Sprite icon;
        public int color;
        public int wins;
        public int losses;
        public float percentWin;
    }

    private class CardScoreTuple
    {
        public string name;
        public int score;
    }

    public IconLibrary iconLibrary;
    public SynergyLibrary synergyLibrary;

    public Text gameNumberText;
    public TemplateRecycler playerTexts;
    public TemplateRecycler preferenceList;
    public GameObject cardScorePanel;
    public TemplateRecycler cardScoreTemplates;

    private List<PlayerScoreTuple> playerList = new List<PlayerScoreTuple>();
    private List<PreferenceScoreTuple> preferences = new List<PreferenceScoreTuple>();
    /// <summary>
    /// Net wins minus losses per card data; SetupPlayers does not clear it, so it spans every game.
    /// </summary>
    private Dictionary<CardData, int> cardScores = new Dictionary<CardData, int>();

    /// <summary>
    /// Number of CollectScore calls since the last SetupPlayers; it divides scores in UpdateUI.
    /// </summary>
    public float totalRounds = 0;

    public void SetupPlayers(List<Player> players)
    {
        totalRounds = 0;
        playerList.Clear();
        for(int i=0;i<players.Count;++i)
        {
            playerList.Add(new PlayerScoreTuple(){name = players[i].playerName, id = players[i].ID});
        }

        SetupPreferences();
        UpdateUI();
    }

    /// <summary>
    /// Adds one row per color for every team boost, then for every school boost, with 100 added to
    /// the school id.
    /// </summary>
    private void SetupPreferences()
    {
        preferences.Clear();
        for(int i=0;i<synergyLibrary.teamBoosts.Count;++i)
        {
            for(int j=0;j<synergyLibrary.teamBoosts[i].boost.Count;++j)
            {
                preferences.Add(new PreferenceScoreTuple()
                {
                    id = (int)synergyLibrary.teamBoosts[i].team,
                    icon = iconLibrary.GetTeam(synergyLibrary.teamBoosts[i].team),
                    color = (int)synergyLibrary.teamBoosts[i].boost[j].color,
                });
            }
        }

        for(int i=0;i<synergyLibrary.schoolBoosts.Count;++i)
        {
            for(int j=0;j<synergyLibrary.schoolBoosts[i].boost.Count;++j)
            {
                preferences.Add(new PreferenceScoreTuple()
                {
                    id = (int)synergyLibrary.schoolBoosts[i].school + 100,
                    icon = iconLibrary.GetSchool(synergyLibrary.schoolBoosts[i].school),
                    color = (int)synergyLibrary.schoolBoosts[i].boost[j].color,
                });
            }
        }
    }

    /// <summary>
    /// The player at index i of the given list gets 8-i points: the first gets 8, the second 7.
    /// Players are then re-sorted by total, highest first. Rows with at least one game get a fresh
    /// percentWin, and all rows are sorted by it, highest first.
    /// </summary>
    public void CollectScore(List<Player> players)
    {
        ++totalRounds;
        for(int i=0;i<players.Count;++i)
        {
            // List.Find returns null when no row has this ID, so every player must have been
            // passed to SetupPlayers.
            playerList.Find(x => x.id == players[i].ID).score += 8-i;
        }
        playerList.Sort((x,y) => y.score-x.score);

        int games = 0;
        for(int i=0;i<preferences.Count;++i)
        {
            games = preferences[i].wins + preferences[i].losses;
            if(games != 0)
            {
                preferences[i].percentWin = (float)preferences[i].wins / games;
            }
        }

        // Float differences are turned into 1, -1 or 0, because the comparison must return an int;
        // a higher percentWin on y returns 1 and puts y first.
        preferences.Sort((x,y) => y.percentWin == x.percentWin ? 0 : (y.percentWin - x.percentWin) > 0 ? 1 : -1);

        UpdateUI();
    }

    /// <summary>
    /// Each synergy of the winning cards adds a win to the matching row, and each synergy of the
    /// losing cards adds a loss. Synergies with colorIndex -1 are skipped. A synergy that has a
    /// team matches the team id; one without a team matches the school id plus 100.
    /// </summary>
    public void CollectSynergyScore(Deck<Card> winner, Deck<Card> loser)
    {
        List<Synergy> winnerSynergies = synergyLibrary.GetSynergies(winner.cards);
        for(int i=0;i<winnerSynergies.Count;++i)
        {
            if(winnerSynergies[i].colorIndex == -1)
            {
                continue;
            }
            
            if(winnerSynergies[i].team != Team.NONE)
            {
                preferences.Find(x => x.id == (int)winnerSynergies[i].team && x.color == winnerSynergies[i].colorIndex).wins++;
            }
            else
            {
                preferences.Find(x => x.id == (int)winnerSynergies[i].school + 100 && x.color == winnerSynergies[i].colorIndex).wins++;
            }
        }

        List<Synergy> loserSynergies = synergyLibrary.GetSynergies(loser.cards);
        for(int i=0;i<loserSynergies.Count;++i)
        {
            if(loserSynergies[i].colorIndex == -1)
            {
                continue;
            }
            
            if(loserSynergies[i].team != Team.NONE)
            {
                preferences.Find(x => x.id == (int)loserSynergies[i].team && x.color == loserSynergies[i].colorIndex).losses++;
            }
            else
            {
                preferences.Find(x => x.id == (int)loserSynergies[i].school + 100 && x.color == loserSynergies[i].colorIndex).losses++;
            }
        }
    }

    /// <summary>
    /// Adds +1 per win and -1 per loss for each card data, its first appearance included.
    /// </summary>
    public void CollectCardScore(Deck<Card> winner, Deck<Card> loser)
    {
        for(int i=0;i<winner.Count;++i)
        {
            if(winner.cards[i] == null)
            {
                continue;
            }

            if(cardScores.ContainsKey(winner.cards[i].data) == false)
            {
                cardScores.Add(winner.cards[i].data, 1);
            }
            else
            {
                cardScores[winner.cards[i].data] += 1;
            }
        }

        for(int i=0;i<loser.Count;++i)
        {
            if(loser.cards[i] == null)
            {
                continue;
            }

            if(cardScores.ContainsKey(loser.cards[i].data) == false)
            {
                cardScores.Add(loser.cards[i].data, -1);
            }
            else
            {
                cardScores[loser.cards[i].data] -= 1;
            }
        }
    }

    /// <summary>
    /// Position 0, 1 and 2 give 5, 3 and 1; position 5, 6 and 7 give -1, -3 and -5; any other
    /// position gives 0.
    /// </summary>
    private int GetCardScore(int position)
    {
        switch(position)
        {
            case 0:
                return 5;
            case 1:
                return 3;
            case 2:
                return 1;
            case 5:
                return -1;
            case 6:
                return -3;
            case 7:
                return -5;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Clears and rebuilds every row. rounds is at least 1 so the average is defined before the
    /// first game; a score of 22 over 3 games shows 7.33.
    /// </summary>
    public void UpdateUI()
    {
        playerTexts.Clear();
        preferenceList.Clear();

        gameNumberText.text = "Games: " + totalRounds;
        float rounds = Mathf.Max(1, totalRounds);

        Text[] uiTexts;
        for(int i=0;i<playerList.Count;++i)
        {
            uiTexts = playerTexts.CreateEntry().GetComponentsInChildren<Text>();
            uiTexts[0].text = playerList[i].name;
            uiTexts[1].text = (playerList[i].score / rounds).ToString("0.##");
        }

        for(int i=0;i<preferences.Count;++i)
        {
            Component newPref = preferenceList.CreateEntry();
            Image[] uiImages = newPref.GetComponentsInChildren<Image>();

            // Grey when the row has no games. Below 0.5 the color lerps from red to white with t =
            // 2p, so 0.25 lands halfway. From 0.5 up it lerps from white to green, so 0.75 lands
            // halfway.
            uiImages[0].color = 
                preferences[i].wins + preferences[i].losses == 0 ? 
                    Color.grey : 
                    preferences[i].percentWin < 0.5f ? 
                        Color.Lerp(Color.red, Color.white, preferences[i].percentWin*2) :
                        Color.Lerp(Color.white, Color.green, (preferences[i].percentWin-0.5f)*2);
            uiImages[1].sprite = preferences[i].icon;

            uiTexts = newPref.GetComponentsInChildren<Text>();
            // The color is stored as an int and cast back to Synergy.SynergyColor so its name is
            // shown.
            uiTexts[0].text = ((Synergy.SynergyColor)preferences[i].color).ToString();
            uiTexts[1].text = preferences[i].percentWin.ToString("0.##");
        }
    }

    /// <summary>
    /// Opens the panel and lists every card data seen so far by net score, highest first.
    /// </summary>
    public void ShowCardScore()
    {
        cardScorePanel.SetActive(true);
        cardScoreTemplates.Clear();

        List<CardScoreTuple> cardScoreList = new List<CardScoreTuple>();
        foreach(var cardScore in cardScores.Keys)
        {
            cardScoreList.Add(new CardScoreTuple(){name = cardScore.cardName, score = cardScores[cardScore]});
        }

        cardScoreList.Sort((CardScoreTuple x, CardScoreTuple y) => y.score - x.score);

        for(int i=0;i<cardScoreList.Count;++i)
        {
            Text[] score = cardScoreTemplates.CreateEntry().GetComponentsInChildren<Text>();
            score[0].text = cardScoreList[i].name;
            score[1].text = cardScoreList[i].score.ToString();
        }
    }
}
