/*
 * Shows a team's living members as a row of images, green for alive and red for lost. Setup builds
 * the row, LoseLife turns one image red, and AddMember appends an image and recolors the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamLifeMeter : MonoBehaviour
{
    public TemplateRecycler lifeIndicators;
    int members, alive;

    public void Setup(int members)
    {
        lifeIndicators.Clear();

        this.members = alive = members;

        for (int i = 0; i < members; i++)
        {
            lifeIndicators.CreateEntry<Image>().color = Color.green;
        }
    }

    public void LoseLife()
    {
        alive--;
        // Losses turn the images red from the end of the row toward the front, so the images at 0
        // to alive - 1 stay green.
        lifeIndicators.GetItem<Image>(alive).color = Color.red;
    }

    public void AddMember()
    {
        members++;
        alive++;

        lifeIndicators.CreateEntry();

        // Every image is recolored because the new image is added at the end while the living
        // count grows. For example, with 3 members and 1 alive, adding a member gives 4 members
        // with 2 alive: green, green, red, red.
        for (int i = 0; i < members; i++)
        {
            lifeIndicators.GetItem<Image>(i).color = i < alive ? Color.green : Color.red;
        }
    }
}
