/*
 * Holds scene references for the fight view: scene objects, the fight button, and each side's
 * name, health and level texts plus team life meter.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FightingAnimator : MonoBehaviour 
{
    // Left side
    [Header("Views")]
    public GameObject sceneObject;
    public GameObject realFightScene;

    [Header("Buttons")]
    public GameObject fightButton;

    [Header("Left side")]
    public Text leftPlayerName;
    public Text leftPlayerHealth;
    public Text leftLevelText;
    public TeamLifeMeter leftTeamLife;

    // Right side
	[Header("Right side")]
    public Text rightPlayerName;
    public Text rightPlayerHealth;
    public Text rightLevelText;
    public TeamLifeMeter rightTeamLife;
}
