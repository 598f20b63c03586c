/*
 * A clickable row in the synergy list. It remembers its team or school and asks its SynergyUI to
 * show that synergy's tooltip when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SynergyEntry : MonoBehaviour
{
    public School school = School.NONE;
    public Team team = Team.NONE;
    public Image background;
    public Text synergyName;
    public Image icon;
    public Text count;
    [Header("Explanations")]
    public SynergyUI synergyUI;

    public void Click()
    {
        synergyUI.ShowExplanation(this);
    }
}
