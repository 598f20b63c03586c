/*
 * Shows help screens one at a time from the array's last entry to its first. ShowHelp starts at
 * the last one, each NextScreen steps back one, and past index zero every screen is hidden.
 */
using UnityEngine;

public class HelpMeController : MonoBehaviour
{
    public GameObject[] helpScreens;
    int currentIndex;

    void Start()
    {
        for (int i = 0; i < helpScreens.Length; i++)
        {
            helpScreens[i].SetActive(false);
        }
    }

    public void ShowHelp()
    {
        currentIndex = helpScreens.Length;
        NextScreen();
    }

    public void NextScreen()
    {
        currentIndex--;
        for (int i = 0; i < helpScreens.Length; i++)
        {
            helpScreens[i].SetActive(currentIndex == i);
        }
    }
}
