/*
 * Small draft or inventory icon holding one of a card, an item, money or exp; money and exp also
 * show their amount. Left and right pointer clicks report the stored index through the callbacks.
 * Click, wired to a Button by the item screen, raises ItemController.draftHover with the stored
 * DraftItem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MiniItem : MonoBehaviour, IPointerClickHandler
{
    public delegate void OnMouseClick(int index);

    [Header("Mini Visuals")]
    public Image icon;
    public Text amountText;

    [Header("Icons")]
    public Sprite moneyIcon;
    public Sprite expIcon;

    private DraftItem draftItem;

    private Card card;
    private Item item;
    private int money;
    private int exp;
    private int index;

    public OnMouseClick onLeftClick;
    public OnMouseClick onRightClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            onLeftClick?.Invoke(index);
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            onRightClick?.Invoke(index);
        }
    }

    /// <summary>
    /// Each setter clears the other content fields, so only the kind set last is held.
    /// </summary>
    public void SetCard(DraftItem draft, int index)
    {
        draftItem = draft;
        card = draft.card;
        item = null;
        money = 0;
        exp = 0;
        this.index = index;
        icon.sprite = card.data.icon;
        amountText.text = "";
    }

    /// <summary>
    /// draft is optional; without it draftItem is null, and Click passes null to draftHover.
    /// </summary>
    public void SetItem(Item item, int index, DraftItem draft = null)
    {
        draftItem = draft;
        card = null;
        this.item = item;
        money = 0;
        exp = 0;
        this.index = index;
        icon.sprite = item.data.icon;
        amountText.text = "";
    }

    public void SetMoney(DraftItem draft, int index)
    {
        draftItem = draft;
        card = null;
        item = null;
        money = draft.money;
        exp = 0;
        this.index = index;
        icon.sprite = moneyIcon;
        amountText.text = money.ToString();
    }

    public void SetExp(DraftItem draft, int index)
    {
        draftItem = draft;
        card = null;
        item = null;
        money = 0;
        exp = draft.exp;
        this.index = index;
        icon.sprite = expIcon;
        amountText.text = exp.ToString();
    }

    public void Click()
    {
        ItemController.draftHover?.Invoke(draftItem);
    }
}
