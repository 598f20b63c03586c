/*
 * Runs the shop screen for one player. Setup stores the player, builds drop slots for lineup, hand
 * and market, and then spawns card views into those slots, so the slots must exist before the
 * cards. Slot indices fall in three bands: lineup from 0, hand from 100 and market from 1000. The
 * drop handlers decode these bands to pick which of the player's decks to read or write. Buying,
 * selling, rerolling and levelling change the player's money and decks and then refresh stats,
 * synergy and views. Leave closes lineup gaps from the hand and hides the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeckController : MonoBehaviour {
    /// <summary>
    /// Invoked with a card to show in the detail view; when useBoost is true, the synergy boost for
    /// the card's team and school is applied as well.
    /// </summary>
    public delegate void OnCardHover(Card card, bool useBoost);
    public static OnCardHover cardHover;

    public GameObject sceneObject;
    public GameObject realWorldObject;
    public Player currentPlayer;
    public PlayingCard playingCard;

    [Header("Constants")]
    public const int EXP_EACH_TURN = 2;
    public const int REROLL_COST = 1;
    public const int LEVELUP_COST = 3;
    public const int LEVELUP_EXP_GAIN = 4;
    public const int HAND_SIZE = 9;

    [Header("Decks")]
    public LibraryDeck library;
    public SynergyLibrary synergyLibrary;
    public SynergyUI synergy;

    [Header("Items")]
    public TemplateRecycler inventoryTemplateList;

    [Header("Cards")]
    public MiniCard cardPrefab;
    public MiniCard marketCardPrefab;
    public SpriteHorizontalLayoutGroup deckParent;
    public SpriteHorizontalLayoutGroup handParent;
    public SpriteHorizontalLayoutGroup marketParent;
    public DroppableObject buyZone;
    public DroppableObject sellParent;

    public TemplateRecycler deckTemplateList;
    public TemplateRecycler handTemplateList;
    public TemplateRecycler marketTemplateList;
    /// <summary>
    /// Slot transforms in drop-index order. A card view is a child of its slot, so these lists map
    /// deck, hand and market indices to views.
    /// </summary>
    private List<Transform> deckCards = new List<Transform>();
    private List<Transform> handCards = new List<Transform>();
    private List<Transform> marketCards = new List<Transform>();

    [Header("Selling")]
    public GameObject lockObject;
    public Text sellText;
    /// <summary>
    /// Starts as true, so the first Update with no card being dragged sees a change and sets up the
    /// sell text and the market list.
    /// </summary>
    private bool currentDragState = true;

    [Header("UI")]
    public PlayerStatsUI statsUI;
    public RollPercentUI rollPercentUI;
    public Button levelButton;

    private float lastRerollTime;
    private const float REROLL_LOCK = 0.5f;

    private void Start() {
        cardHover += UpdateCardInfo;
    }

    private void OnDestroy() {
        cardHover -= UpdateCardInfo;
    }

    private void Update() {
        // Acts only when the drag state changes, not on every frame.
        if (currentDragState == (DraggableObject.currentDraging != null && DraggableObject.currentDraging.tag == "Card")) {
            return;
        }

        currentDragState = DraggableObject.currentDraging != null && DraggableObject.currentDraging.tag == "Card";
        // While a Card-tagged object is dragged, the market slots are hidden and the sell text
        // shows that card's SellValue.
        sellText.gameObject.SetActive(currentDragState);
        marketTemplateList.gameObject.SetActive(!currentDragState);
        if (currentDragState) {
            sellText.text = "SELL for " + DraggableObject.currentDraging.GetComponent<MiniCard>().card.SellValue() + "G";
        }
    }

    public void Setup(Player player) {
        currentPlayer = player;
        statsUI.UpdateUI(currentPlayer);
        synergy.UpdateSynergy(currentPlayer.deck, false);
        lockObject.SetActive(false);
        // A nextExp of 999 disables the level button; Levelup applies the same test after each
        // purchase.
        levelButton.interactable = player.nextExp != 999;

        sceneObject.SetActive(true);
        // Both zones are given -1 as their index; buying and selling use the dragged card's
        // starting index instead.
        buyZone.Setup(-1, ValidateDrop, BuyDropZone);
        sellParent.Setup(-1, ValidateDrop, MarketDropZone);

        realWorldObject.SetActive(true);

        // This order is required because the card spawners instantiate views under deckCards,
        // handCards and marketCards by index.
        SpawnCardSlots();
        SpawnInventory();
        SpawnPlayerCards();
        SpawnMarketCards();
    }

    public void Leave() {
        // make sure deck has no gaps so back to battle a 'null' card doesn't break game
        if (currentPlayer != null && currentPlayer.deck != null) {
            // check turns false while an empty lineup slot searches the hand. It stays false once
            // the hand has no card left, so any later gaps are skipped. Example: lineup [A, null,
            // null] and hand [null, B] give lineup [A, B, null].
            bool check = true;
            for (int i = 0; i < currentPlayer.deck.Count; i++) {
                if (currentPlayer.deck.cards[i] == null && check) {
                    check = false;
                    for (int j = 0; j < currentPlayer.hand.Count; j++) {
                        if (currentPlayer.hand.cards[j] != null) {
                            currentPlayer.deck.AddNull(currentPlayer.hand.cards[j]);
                            currentPlayer.hand.cards[j] = null;
                            check = true;
                            break;
                        }
                    }
                }
            }
        }
        sceneObject.SetActive(false);
        realWorldObject.SetActive(false);
    }

    private void UpdateCardInfo(Card card, bool useBoost) {
        Boost boost = new Boost();
        if (useBoost) {
            boost = synergy.RetrieveBoost(card.data.team, card.data.school);
        }

        playingCard.SetCard(card, boost, 0, 0);
    }

    private void RefreshMarket() {
        // A locked market keeps its cards. Reroll also refuses while the market is locked, so no
        // money is spent.
        if (!currentPlayer.lockMarket) {
            library.FillMarket(currentPlayer.market, currentPlayer.level, false, true);
            SpawnMarketCards();
        }
    }

    private void SpawnCardSlots() {
        deckCards.Clear();
        handCards.Clear();
        marketCards.Clear();

        deckTemplateList.Clear();
        // Adds one lineup slot per player level, with the drop index equal to the slot position.
        for (int i = 0; i < currentPlayer.level; i++) {
            DroppableObject dropZone = deckTemplateList.CreateEntry<DroppableObject>();
            dropZone.Setup(i, ValidateDrop, CardDropZone);
            deckCards.Add(dropZone.transform);
        }
        deckParent.Refresh();

        handTemplateList.Clear();
        for (int i = 0; i < HAND_SIZE; i++) {
            DroppableObject dropZone = handTemplateList.CreateEntry<DroppableObject>();
            dropZone.Setup(100 + i, ValidateDrop, CardDropZone);
            handCards.Add(dropZone.transform);
        }
        handParent.Refresh();

        marketTemplateList.Clear();
        for (int i = 0; i < LibraryDeck.MARKET_SIZE; i++) {
            DroppableObject dropZone = marketTemplateList.CreateEntry<DroppableObject>();
            // Market slots drop into MarketDropZone, which sells the dragged card.
            dropZone.Setup(1000 + i, ValidateDrop, MarketDropZone);
            marketCards.Add(dropZone.transform);
        }
        marketParent.Refresh();
    }


    private void SpawnPlayerCards() {
        for (int i = 0; i < currentPlayer.deck.Count; i++) {
            if (currentPlayer.deck.cards[i] != null) {
                AddDeckCard(currentPlayer.deck.cards[i], i);
            }
        }
        for (int i = 0; i < currentPlayer.hand.Count; i++) {
            if (currentPlayer.hand.cards[i] != null) {
                AddHandCard(currentPlayer.hand.cards[i], i);
            }
        }
    }

    private void SpawnMarketCards() {
        for (int i = 0; i < marketCards.Count; i++) {
            for (int j = 0; j < marketCards[i].childCount; j++) {
                Destroy(marketCards[i].GetChild(0).gameObject);
            }
        }

        // Market slot i holds market card i, and cardIndex lets a double-click buy that exact
        // card.
        for (int i = 0; i < currentPlayer.market.Count; i++) {
            MiniCard spawnCard = Instantiate(marketCardPrefab, marketCards[i]);
            spawnCard.transform.localPosition = Vector3.back;
            spawnCard.SetCard(currentPlayer.market.cards[i], false);
            spawnCard.onLeftClick = spawnCard.ShowInfo;
            spawnCard.onDoubleLeftClick = BuyCard;
            spawnCard.cardIndex = i;
        }
    }

    private void SpawnInventory() {
        inventoryTemplateList.Clear();
        for (int i = 0; i < currentPlayer.inventory.Count; i++) {
            Transform newTemplate = inventoryTemplateList.CreateEntry();
            newTemplate.GetComponent<Image>().sprite = currentPlayer.inventory.cards[i].data.icon;
        }
    }

    private bool ValidateDrop(Card card, int childCount) {
        return true;
    }

    private void BuyDropZone(Transform original, int startIndex, int insertIndex) {
        // Only a market card (1000 to 1003) is bought; a lineup or hand card is ignored.
        if (startIndex < 1000) {
            return;
        }
        BuyCard(startIndex - 1000);
    }

    private void CardDropZone(Transform original, int startIndex, int insertIndex) {
        // A market card is only bought through the buy zone, so a drop on a slot is ignored.
        if (startIndex >= 1000) {
            return;
        }
        // Decodes the target index: 100 and above means hand slot index minus 100, anything lower
        // is a lineup slot.
        Transform drop = insertIndex >= 100 ? handCards[insertIndex - 100] : deckCards[insertIndex];
        Transform nextCard;
        // Both cards are read before anything changes so the two slots can be swapped; the target
        // card is null when the slot is empty.
        Card targetCard = insertIndex >= 100 ? currentPlayer.hand.cards[insertIndex - 100] : currentPlayer.deck.cards[insertIndex];

        if (drop.childCount > 0) {
            nextCard = drop.GetChild(0);
        } else {
            nextCard = null;
        }

        // Detaching empties the target slot so that only the dragged view ends up in it.
        drop.DetachChildren();

        // Example: dragging hand slot 102 onto lineup slot 1 stores hand card 2 in deck slot 1.
        // The old deck slot 1 card, or null, goes into hand slot 2, and its view moves to
        // handCards[2].
        Card draggedCard = startIndex >= 100 ? currentPlayer.hand.cards[startIndex - 100] : currentPlayer.deck.cards[startIndex];

        if (insertIndex >= 100) {
            currentPlayer.hand.cards[insertIndex - 100] = draggedCard;
        } else {
            currentPlayer.deck.cards[insertIndex] = draggedCard;
        }

        original.SetParent(drop);

        if (startIndex >= 100) {
            currentPlayer.hand.cards[startIndex - 100] = targetCard;
        } else {
            currentPlayer.deck.cards[startIndex] = targetCard;
        }

        if (nextCard) {
            nextCard.SetParent(startIndex >= 100 ? handCards[startIndex - 100] : deckCards[startIndex]);
            nextCard.localPosition = Vector3.back;
        }

        // Synergy depends only on the lineup, so a swap between two hand slots skips the update.
        if (startIndex < 100 || insertIndex < 100) {
            synergy.UpdateSynergy(currentPlayer.deck, false);
        }
    }

    /// <summary>
    /// Sells the dragged card: its slot is emptied, the card is handed back to the library, the
    /// player gains its SellValue and its view is destroyed.
    /// </summary>
    private void MarketDropZone(Transform original, int cardIndex, int insertIndex) {
        if (original.tag != "Card") {
            return;
        }

        Card returnCard;
        if (cardIndex >= 100) {
            returnCard = currentPlayer.hand.cards[cardIndex - 100];
            currentPlayer.hand.cards[cardIndex - 100] = null;
        } else {
            returnCard = currentPlayer.deck.cards[cardIndex];
            currentPlayer.deck.cards[cardIndex] = null;
            // Only a sale from the lineup can change synergy, so only this branch updates it.
            synergy.UpdateSynergy(currentPlayer.deck, false);
        }
        library.ReturnCard(returnCard); // make sure card is returned at its full worth
        currentPlayer.ChangeMoney(returnCard.SellValue());
        original.GetComponent<MiniCard>().SellEffect();
        Destroy(original.gameObject);
        statsUI.UpdateUI(currentPlayer);
    }

    private void AddDeckCard(Card cardData, int index) {
        // Views sit at local position (0, 0, -1) in their slot, the same spot DraggableObject
        // resets a card to on release.
        MiniCard cloneCard = Instantiate(cardPrefab, deckCards[index]);
        cloneCard.transform.localPosition = Vector3.back;

        cloneCard.SetCard(cardData, true);
        cloneCard.onLeftClick = cloneCard.ShowInfo;
    }

    private Transform AddHandCard(Card cardData, int index) {
        MiniCard cloneCard = Instantiate(cardPrefab, handCards[index]);
        cloneCard.transform.localPosition = Vector3.back;

        cloneCard.SetCard(cardData, true);
        cloneCard.onLeftClick = cloneCard.ShowInfo;
        return cloneCard.transform;
    }

    /// <summary>
    /// Buys market card index into the first empty hand slot. Nothing changes when the card costs
    /// more than the player's money or when the hand is full.
    /// </summary>
    private void BuyCard(int index) {
        Card card = currentPlayer.market.cards[index];

        if (card.data.cost > currentPlayer.money) {
            return;
        }

        // When AddNull returns a slot, it has already put the card into the hand, so the later
        // steps only update the market, money and views.
        int insertIndex = currentPlayer.hand.AddNull(card);
        if (insertIndex == -1) {
            return;
        }

        card = currentPlayer.market.cards[index];

        currentPlayer.market.cards[index] = null;
        Transform templateCard = AddHandCard(card, insertIndex);
        currentPlayer.ChangeMoney(-card.data.cost);
        statsUI.UpdateUI(currentPlayer);

        // The market view plays its Buy animation toward the new hand view before it is destroyed.
        marketCards[index].GetChild(0).GetComponent<MiniCard>().Buy(templateCard.transform.position);
        Destroy(marketCards[index].GetChild(0).gameObject);
        // A copy at the bought card's level is passed, so the merge loop can raise that copy's
        // level without changing the card now in the hand.
        StartCoroutine(DelayedMerge(new Card(card.level, card.data)));
    }

    /// <summary>
    /// Chains merges. Each time the player's MergeCards reports a merge, it waits 0.6 s, merges the
    /// matching views, recomputes synergy and moves on to the next level. Buying a third level-1
    /// copy can form level 2, and if two level-2 cards are already held, that can go on to form
    /// level 3.
    /// </summary>
    private IEnumerator DelayedMerge(Card card) {
        while (currentPlayer.MergeCards(card) == true) {
            yield return new WaitForSeconds(0.6f);
            MergeMiniCards(new Card(card.level, card.data));
            synergy.UpdateSynergy(currentPlayer.deck, false);
            card.level++;
        }
    }

    private void MergeMiniCards(Card addedCard) {
        // this way we only enumerate decks once to find matching cards.
        List<MiniCard> mergeCards = new List<MiniCard>();
        // Lineup views come before hand views, so the card that is kept is the first match in the
        // lineup when there is one.
        mergeCards.AddRange(deckParent.GetComponentsInChildren<MiniCard>());
        mergeCards.AddRange(handParent.GetComponentsInChildren<MiniCard>());

        List<MiniCard> foundCards = new List<MiniCard>();
        for (int i = 0; i < mergeCards.Count; i++) {
            if (mergeCards[i].card.IsSame(addedCard)) {
                foundCards.Add(mergeCards[i]);
            }
        }
        // With fewer than three matching views nothing merges; with more than three, only the
        // first three are used.
        if (foundCards.Count < 3) {
            return;
        }

        // These positions are saved before the two extra views are destroyed, because the kept
        // view's merge animation starts from them.
        Vector3[] positions = { foundCards[1].transform.position, foundCards[2].transform.position };

        foundCards[0].card.level++;
        foundCards[0].SetCard(foundCards[0].card, true);

        // Unparenting takes the views out of the layout at once. Destroy only removes them at the
        // end of the frame, so Refresh would otherwise still count them.
        foundCards[1].transform.SetParent(null);
        Destroy(foundCards[1].gameObject);
        foundCards[2].transform.SetParent(null);
        Destroy(foundCards[2].gameObject);
        deckParent.GetComponent<SpriteHorizontalLayoutGroup>().Refresh();
        handParent.GetComponent<SpriteHorizontalLayoutGroup>().Refresh();
        foundCards[0].Merge(positions[0]);
        foundCards[0].Merge(positions[1]);
    }

    /// <summary>
    /// Merges the first three views of a list supplied by the caller. The first view rises one
    /// level, and the other two animate to it and are hidden rather than destroyed. Returns false
    /// when the list has fewer than three views.
    /// </summary>
    public bool MergeMiniCard(Card addedCard, List<MiniCard> mergeCards) {
        if (mergeCards.Count < 3) {
            return false;
        }

        Vector3 position = Vector3.zero;
        for (int i = 0; i < 3; i++) {
            if (i == 0) {
                mergeCards[i].card.level++;
                mergeCards[i].SetCard(mergeCards[i].card, true);
                position = mergeCards[i].transform.position;
            } else {
                mergeCards[i].Merge(position);
                mergeCards[i].gameObject.SetActive(false);
            }
        }

        deckParent.GetComponent<SpriteHorizontalLayoutGroup>().Refresh();
        handParent.GetComponent<SpriteHorizontalLayoutGroup>().Refresh();
        return true;
    }

    public void Reroll() {
        // A reroll needs REROLL_COST money, an unlocked market and at least 0.5 s since the last
        // reroll, so rapid repeated clicks spend only once.
        if (currentPlayer.money < REROLL_COST || currentPlayer.lockMarket || lastRerollTime + REROLL_LOCK > Time.time) {
            return;
        }
        lastRerollTime = Time.time;
        currentPlayer.ChangeMoney(-REROLL_COST);
        statsUI.UpdateUI(currentPlayer);
        RefreshMarket();
    }

    /// <summary>
    /// Spends LEVELUP_COST for LEVELUP_EXP_GAIN experience, and adds lineup slots if the level
    /// rose.
    /// </summary>
    public void Levelup() {
        if (currentPlayer.money < LEVELUP_COST) {
            return;
        }
        currentPlayer.ChangeMoney(-LEVELUP_COST);
        currentPlayer.ChangeExp(LEVELUP_EXP_GAIN);
        statsUI.UpdateUI(currentPlayer);
        levelButton.interactable = currentPlayer.nextExp != 999;

        if (rollPercentUI.panel.activeSelf) {
            rollPercentUI.ShowPanel(currentPlayer.level);
        }

        // Adds slots until there is one per level, each indexed by its position. Going from level
        // 4 to 5 adds one slot with index 4.
        while (deckTemplateList.Size() < currentPlayer.level) {
            int index = deckTemplateList.Size();
            DroppableObject dropZone = deckTemplateList.CreateEntry<DroppableObject>();
            dropZone.Setup(index, ValidateDrop, CardDropZone);
            deckCards.Add(dropZone.transform);
            deckParent.Refresh();
        }
    }

    public void ToggleLock() {
        currentPlayer.lockMarket = !currentPlayer.lockMarket;
        lockObject.SetActive(currentPlayer.lockMarket);
    }

    public void ShowRollPercent() {
        rollPercentUI.ShowPanel(currentPlayer.level);
    }
}
