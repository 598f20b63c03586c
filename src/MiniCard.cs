/*
 * Small card view. It shows a copy of a card with its cost, level colour and stars, picture, team
 * and school icons. It turns mouse buttons into index callbacks, plays sell, buy and merge
 * particles, and raises DeckController.cardHover with the copy on hover.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniCard : MonoBehaviour
{
    public delegate void OnMouseClick(int index);

    public Image background;
    public Text cost;
    public Image stars;
    public Image image;
    public Image team;
    public Image school;
    public IconLibrary iconLibrary;
    public Card card;
    private bool useBoost;

    [Header("Particles")]
    public Transform sellParticles;
    public TargetParticle buyParticles;
    public TargetParticle mergeParticles;
    public OnMouseClick onLeftClick;
    public OnMouseClick onDoubleLeftClick;
    public OnMouseClick onRightClick;
    public int cardIndex;
    private float lastClickTime;
    private const float DOUBLE_CLICK = 0.25f;

    /// <summary>
    /// A left click within DOUBLE_CLICK (0.25 s) of the last recorded one calls onDoubleLeftClick
    /// with cardIndex and leaves the time unchanged. Otherwise the time is stored and onLeftClick
    /// gets the sibling index. The first click of a pair still fires onLeftClick. No double click
    /// is detected while onDoubleLeftClick is null.
    /// </summary>
    public void Click(int mouseIndex)
    {
        if (mouseIndex == 0)
        {
            if (onDoubleLeftClick != null)
            {
                if (lastClickTime + DOUBLE_CLICK > Time.time)
                {
                    onDoubleLeftClick?.Invoke(cardIndex);
                    return;
                }
            }
            
            lastClickTime = Time.time;
            onLeftClick?.Invoke(transform.GetSiblingIndex());
        }
        else if (mouseIndex == 1)
        {
            onRightClick?.Invoke(transform.GetSiblingIndex());
        }
    }

    public void OnMouseEnter()
    {
        DeckController.cardHover?.Invoke(card, useBoost);
    }

    public void ShowInfo(int index)
    {
        DeckController.cardHover?.Invoke(card, useBoost);
    }

    public void SetCard(Card source, bool useBoost)
    {
        // A new Card is built from the source's level and data, so later changes to the source's
        // fields do not show here.
        card = new Card(source.level, source.data);
        this.useBoost = useBoost;

        cost.text = card.data.cost.ToString();
        background.color = iconLibrary.GetLevelColor(card.level);
        stars.sprite = iconLibrary.GetLevelSprite(card.level);
        image.sprite = card.data.icon;
        team.sprite = iconLibrary.GetTeam(card.data.team);
        school.sprite = iconLibrary.GetSchool(card.data.school);
    }

    public void SellEffect()
    {
        Instantiate(sellParticles, transform.position, Quaternion.identity);
    }

    public void Buy(Vector3 target)
    {
        Instantiate(buyParticles, transform.position, Quaternion.identity).Setup(target);
    }

    public void Merge(Vector3 target)
    {
        // Merge particles start at target and are given this card's position, the reverse of Buy.
        Instantiate(mergeParticles, target, Quaternion.identity).Setup(transform.position);
    }
    
}
