/*
 * An asset holding synergy tiers for every team and school, plus the code that counts synergies in
 * a card list and turns them into boosts. GetSynergies counts each distinct card's team and
 * school, gives each group the color of the highest tier it reaches, and sorts the groups.
 * GenerateBoost and both GetBoost overloads look up those tiers to build a fighter's Boost. The
 * tier lists are read by casting an enum value to an int index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SynergyLibrary : ScriptableObject
{
    [Serializable]
    public class TeamTuple
    {
        [TextArea(1, 3)]
        public string tooltip;
        public Team team;
        public List<BoostTuple> boost = new List<BoostTuple>();
    }
    [Serializable]
    public class SchoolTuple
    {
        [TextArea(1, 3)]
        public string tooltip;
        public School school;
        public List<BoostTuple> boost = new List<BoostTuple>();
    }

    /// <summary>
    /// One tier. Requirement is the count that unlocks it, and global marks a tier whose boost is
    /// scaled by team size. The tiers are read from last to first, so the highest requirement
    /// should sit last.
    /// </summary>
    [Serializable]
    public class BoostTuple
    {
        public Synergy.SynergyColor color;
        public bool global;
        public int requirement;
        public Boost boost = new Boost();
    }

    public List<TeamTuple> teamBoosts = new List<TeamTuple>();
    public List<SchoolTuple> schoolBoosts = new List<SchoolTuple>();

    /// <summary>
    /// Creates one entry per Team and per School value, in enum order, so that indexing by the cast
    /// enum value finds the matching entry.
    /// </summary>
    public SynergyLibrary()
    {
        foreach (Team team in Enum.GetValues(typeof(Team)))
        {
            teamBoosts.Add(new TeamTuple() {team = team});
        }

        foreach (School school in Enum.GetValues(typeof(School)))
        {
            schoolBoosts.Add(new SchoolTuple() {school = school});
        }
    }

    /// <summary>
    /// Adds up the tier boosts of every synergy whose school, or else team, equals the fighter's. A
    /// NONE school or team matches nothing. Each synergy matches on school or on team, never both.
    /// </summary>
    public Boost GenerateBoost(List<Synergy> synergies, School school, Team team, int teamSize = 0)
    {
        Boost retVal = new Boost();

        for (int i = 0; i < synergies.Count; i++)
        {
            if (synergies[i].school == school && school != School.NONE)
            {
                if (school == School.TEACHER)
                {
                    // The TEACHER school boost is scaled by the number of synergies whose color
                    // index is 0. Three such synergies triple it, and none makes it zero.
                    int bronze = 0;

                    for (int j = 0; j < synergies.Count; j++)
                    {
                        if (synergies[j].colorIndex == 0)
                        {
                            bronze++;
                        }
                    }

                    // Get Teacher Boost
                    Boost boost = new Boost();
                    boost.AddBoost(GetBoost(synergies[i].school, synergies[i].count, teamSize));
                    boost.MultiplyBoost(bronze);

                    // Add
                    retVal.AddBoost(boost);
                }
                else
                {
                    retVal.AddBoost(GetBoost(synergies[i].school, synergies[i].count, teamSize));
                }
            }

            else if (synergies[i].team == team && team != Team.NONE)
            {
                retVal.AddBoost(GetBoost(synergies[i].team, synergies[i].count, teamSize));
            }
        }

        return retVal;
    }

    /// <summary>
    /// Returns the highest tier the amount reaches. The tier is copied into a new Boost, so later
    /// changes to the result do not touch the tier stored in the library. If no tier is reached, an
    /// empty Boost is returned.
    /// </summary>
    public Boost GetBoost(Team team, int amount, int teamSize = 0)
    {
        var boosts = teamBoosts[(int)team].boost;

        for (int i = boosts.Count - 1; i >= 0; i--) 
        {
            if (amount >= boosts[i].requirement)
            {
                Boost retVal = new Boost();
                retVal.AddBoost(boosts[i].boost);
                if (boosts[i].global && teamSize > 0)
                {
                    // Integer division. For example, a team size of 7 with a requirement of 3
                    // gives a multiplier of 2. A team size of 0 leaves the multiplier as the tier
                    // set it.
                    retVal.globalMultiplier = teamSize / boosts[i].requirement;
                }
                return retVal;
            }
        }

        return new Boost();
    }

    public Boost GetBoost(School school, int amount, int teamSize = 0)
    {
        var boosts = schoolBoosts[(int)school].boost;

        for (int i = boosts.Count - 1; i >= 0; i--)
        {
            if (amount >= boosts[i].requirement)
            {
                Boost retVal = new Boost();
                retVal.AddBoost(boosts[i].boost);

                if (boosts[i].global && teamSize > 0)
                {
                    retVal.globalMultiplier = teamSize / boosts[i].requirement;
                }

                return retVal;
            }
        }

        return new Boost();
    }

    /// <summary>
    /// Builds one entry per team and per school found among the distinct cards, with a count of
    /// cards in each. It then gives each entry the color of its best tier and sorts the list. Cards
    /// that repeat the same data, and null cards, are counted once or skipped.
    /// </summary>
    public List<Synergy> GetSynergies(List<Card> cards)
    {
        List<Synergy> retVal = new List<Synergy>();
        List<CardData> checkCards = new List<CardData>();

        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] == null || checkCards.Contains(cards[i].data))
            {
                continue;
            }

            checkCards.Add(cards[i].data);

            bool addedToTeam = false;
            bool addedToSchool = false;

            for (int j = 0; j < retVal.Count; j++)
            {
                // The else means that a synergy entry matching the team is never checked for the
                // school. A NONE team or school matches no entry, as school entries hold team NONE
                // and team entries school NONE.
                if (retVal[j].team == cards[i].data.team && cards[i].data.team != Team.NONE)
                {
                    retVal[j].count++;
                    addedToTeam = true;
                }
                else if (retVal[j].school == cards[i].data.school && cards[i].data.school != School.NONE)
                {
                    retVal[j].count++;
                    addedToSchool = true;
                }
            }

            // A card whose team or school matched no existing entry opens a new entry with count
            // 1. For example, a card with team T and school F adds a T entry and an F entry. A
            // second card with T and school G raises T to 2 and opens G.
            if (!addedToTeam)
            {
                Synergy synergy = new Synergy() {team = cards[i].data.team, count = 1};
                retVal.Add(synergy);
            }

            if (!addedToSchool)
            {
                Synergy synergy = new Synergy() {school = cards[i].data.school, count = 1};
                retVal.Add(synergy);
            }
        }

        // The color stays at -1 when an entry reaches no tier or has both fields NONE.
        for (int i = 0; i < retVal.Count; i++)
        {
            if (retVal[i].team != Team.NONE)
            {
                var boosts = teamBoosts[(int)retVal[i].team].boost;

                for (int j = boosts.Count - 1; j >= 0; j--)
                {
                    if (retVal[i].count >= boosts[j].requirement)
                    {
                        retVal[i].colorIndex = (int)boosts[j].color;
                        break;
                    }
                }
            }
            else if (retVal[i].school != School.NONE)
            {
                var boosts = schoolBoosts[(int)retVal[i].school].boost;

                for (int j = boosts.Count - 1; j >= 0; j--)
                {
                    if (retVal[i].count >= boosts[j].requirement)
                    {
                        retVal[i].colorIndex = (int)boosts[j].color;
                        break;
                    }
                }
            }
        }

        // Sorts by color index, highest first, with ties ordered by the larger count. A silver
        // entry with count 2 therefore comes before a bronze entry with count 5.
        retVal.Sort(delegate(Synergy x, Synergy y)
        {
            return x.colorIndex == y.colorIndex ? y.count - x.count : 
                y.colorIndex - x.colorIndex; 
        });

        return retVal;
    }
}

/// <summary>
/// A counted group of cards: either a team or a school is set, and the other stays NONE.
/// </summary>
public class Synergy
{
    public enum SynergyColor
    {
        NONE = -1, BRONZE, SILVER, GOLD
    }

    public int count;
    public Team team = Team.NONE;
    public School school = School.NONE;
    /// <summary>
    /// -1 means no tier has been reached. Otherwise the value is the cast SynergyColor of the best
    /// tier, 0 to 2.
    /// </summary>
    public int colorIndex = -1;
}
