/*
 * Shows a deck's synergies as a list and keeps the boosts they grant. UpdateSynergy clears the
 * list and the stored boosts, rebuilds one row per synergy and sorts each reached tier's boost
 * into a global bucket or a per-team or per-school bucket. RetrieveBoost then combines these
 * buckets for one fighter. The tooltip is shown from row clicks and hidden on every clear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SynergyUI : MonoBehaviour
{
    public IconLibrary iconLibrary;
    public SynergyLibrary synergyLibrary;
    public TemplateRecycler synergyTemplateList;

    [Header("Tooltip")]
    public GameObject tooltipObject;
    public Text tooltipText;

    /// <summary>
    /// Row background colors indexed by color index + 1, so synergies with no tier (-1) use the
    /// first entry and bronze to gold use the next three.
    /// </summary>
    Color[] bonusColor =
    {
        new Color(1,1,1, 0.4f),
        new Color(0.8f, 0.5f, 0.2f, 0.4f),
        new Color(0.4f, 0.6f, 0.8f, 0.4f),
        new Color(0.7f, 1f, 0f, 0.4f)
    };

    /// <summary>
    /// One bucket per School and per Team value, indexed by the cast enum. ClearList recreates
    /// them, so they exist only after a first clear.
    /// </summary>
    List<Boost> schoolBoosts = new List<Boost>();
    List<Boost> teamBoosts = new List<Boost>();
    Boost globalBoost;

    public void ClearList(bool testMode = false)
    {
        if (testMode)
        {
            synergyTemplateList.Editor_Clear();
        }
        else
        {
            synergyTemplateList.Clear();
        }

        // A fresh instance for each refresh, so the boosts from earlier decks do not carry over.
        globalBoost = new Boost();
        teamBoosts.Clear();
        schoolBoosts.Clear();

        foreach (Team team in System.Enum.GetValues(typeof(Team)))
        {
            teamBoosts.Add(new Boost());
        }

        foreach (School school in System.Enum.GetValues(typeof(School)))
        {
            schoolBoosts.Add(new Boost());
        }

        HideTooltip();
    }

    public void UpdateSynergy(Deck<Card> deck, bool testMode = false)
    {
        // Clearing first resets every bucket, so calling UpdateSynergy again replaces the previous
        // result instead of adding to it.
        ClearList(testMode);

        List<Synergy> synergies = synergyLibrary.GetSynergies(deck.cards);

        for (int i = 0; i < synergies.Count; i++)
        {
            SynergyEntry entry = synergyTemplateList.CreateEntry<SynergyEntry>();

            entry.synergyUI = this;
            entry.synergyName.text = synergies[i].team != Team.NONE ? synergies[i].team.ToString() : synergies[i].school.ToString();
            entry.icon.sprite = synergies[i].team != Team.NONE ? iconLibrary.GetTeam(synergies[i].team) : iconLibrary.GetSchool(synergies[i].school);
            entry.count.text = synergies[i].count.ToString();

            int bonusColorIndex = -1;

            if (synergies[i].team != Team.NONE)
            {
                entry.team = synergies[i].team;
                var bestTeam = synergyLibrary.teamBoosts[(int)synergies[i].team];

                // The tiers are searched from the highest down, and the loop stops at the first
                // one whose requirement the count meets, so at most one tier per synergy
                // contributes.
                for (int j = bestTeam.boost.Count - 1; j >= 0; j--)
                {
                    if (bestTeam.boost[j].requirement <= synergies[i].count)
                    {
                        bonusColorIndex = synergies[i].colorIndex = (int)bestTeam.boost[j].color;

                        // A global tier goes fully into the global bucket. Otherwise only
                        // AddGlobalPartOnly reaches the global bucket, and the full tier goes to
                        // this team's own bucket.
                        if (bestTeam.boost[j].global)
                        {
                            globalBoost.AddBoost(bestTeam.boost[j].boost);
                        }
                        else
                        {
                            globalBoost.AddGlobalPartOnly(bestTeam.boost[j].boost);
                            teamBoosts[(int)synergies[i].team].AddBoost(bestTeam.boost[j].boost);
                        }
                        
                        break;
                    }
                }
            }
            else if (synergies[i].school != School.NONE)
            {
                // A school row is handled like a team row but fills the school bucket.
                entry.school = synergies[i].school;
                var bestSchool = synergyLibrary.schoolBoosts[(int)synergies[i].school];

                for (int j = bestSchool.boost.Count - 1; j >= 0; j--)
                {
                    if (bestSchool.boost[j].requirement <= synergies[i].count)
                    {
                        bonusColorIndex = synergies[i].colorIndex = (int)bestSchool.boost[j].color;

                        if (bestSchool.boost[j].global)
                        {
                            globalBoost.AddBoost(bestSchool.boost[j].boost);
                        }
                        else
                        {
                            globalBoost.AddGlobalPartOnly(bestSchool.boost[j].boost);
                            schoolBoosts[(int)synergies[i].school].AddBoost(bestSchool.boost[j].boost);
                        }

                        break;
                    }
                }
            }
            // A synergy with no tier keeps the index -1, which maps to the first color.
            entry.background.color = bonusColor[bonusColorIndex + 1];
        }

        var nullCount = 0;

        for (int i = 0; i < synergies.Count; i++)
        {
            if (synergies[i].colorIndex == -1)
            {
                nullCount++;
            }
        }

        // The TEACHER school is scaled by the number of synergies that reach no tier; zero such
        // synergies wipes it out.
        schoolBoosts[(int)School.TEACHER].MultiplyBoost(nullCount);
    }

    /// <summary>
    /// Sums the global bucket with the buckets for the given team and school into a new Boost. NONE
    /// for either skips that bucket, so a call with no arguments returns only the global part.
    /// </summary>
    public Boost RetrieveBoost(Team team = Team.NONE, School school = School.NONE)
    {
        Boost retVal = new Boost();
        retVal.AddBoost(globalBoost);
        if (team != Team.NONE)
        {
            retVal.AddBoost(teamBoosts[(int)team]);
        }

        if (school != School.NONE)
        {
            retVal.AddBoost(schoolBoosts[(int)school]);
        }

        return retVal;
    }

    /// <summary>
    /// School is checked before team. A row with neither set shows an empty tooltip.
    /// </summary>
    public void ShowExplanation(SynergyEntry entry)
    {
        string tooltipString = "";
        if (entry.school != School.NONE)
        {
            tooltipString = synergyLibrary.schoolBoosts[(int)entry.school].tooltip;
        }
        else if (entry.team != Team.NONE)
        {
            tooltipString = synergyLibrary.teamBoosts[(int)entry.team].tooltip;
        }
        tooltipText.text = tooltipString;
        tooltipObject.SetActive(true);
    }

    public void HideTooltip()
    {
        tooltipObject.SetActive(false);
    }
}
