/*
 * Maps levels, teams and schools to their sprites and colors, returning null for a NONE team or
 * school.
 */
using UnityEngine;

[CreateAssetMenu]
public class IconLibrary : ScriptableObject
{
    public Sprite[] levelSprites;
    public Color[] levelColors;
    public Sprite[] teamSprites;
    public Sprite[] schoolSprites;

    public Sprite GetLevelSprite(int level)
    {
        // Levels start at 1, so level 1 reads element 0 of the array.
        return levelSprites[level - 1];
    }

    public Color GetLevelColor(int level)
    {
        return levelColors[level - 1];
    }

    public Sprite GetTeam(Team team)
    {
        if (team == Team.NONE)
        {
            return null;
        }
        return teamSprites[(int)team];
    }

    public Sprite GetSchool(School school)
    {
        if (school == School.NONE)
        {
            return null;
        }
        return schoolSprites[(int)school];
    }
}
