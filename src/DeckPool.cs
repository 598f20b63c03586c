/*
 * Keeps a shared pool of card copies for each cost tier from 1 to 5. The constructor adds a fixed
 * number of copies of each card data to its tier and shuffles. GetCard removes the front copy of a
 * tier, and ReturnCard puts copies back. Copies are finite: a copy that has been drawn is absent
 * from the pool until it is returned.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DeckPool {
    /// <summary>
    /// Copies per card data, indexed by cost minus one. For example, five cost-1 cards yield 5 × 28
    /// = 140 copies in star1.
    /// </summary>
    private int[] poolSizes = new int[] { 28, 22, 18, 14, 11 };
    [SerializeField] private List<CardData> star1 = new List<CardData>();
    [SerializeField] private List<CardData> star2 = new List<CardData>();
    [SerializeField] private List<CardData> star3 = new List<CardData>();
    [SerializeField] private List<CardData> star4 = new List<CardData>();
    [SerializeField] private List<CardData> star5 = new List<CardData>();

    public DeckPool(CardData[] cards) {
        for (int i = 0; i < cards.Length; i++) {
            // Card data with a cost outside 1 to 5 matches no case and gets no copies.
            switch (cards[i].cost) {
                case 1: AddMultipleCards(poolSizes[0], cards[i], star1); break;
                case 2: AddMultipleCards(poolSizes[1], cards[i], star2); break;
                case 3: AddMultipleCards(poolSizes[2], cards[i], star3); break;
                case 4: AddMultipleCards(poolSizes[3], cards[i], star4); break;
                case 5: AddMultipleCards(poolSizes[4], cards[i], star5); break;
            }
        }

        Shuffle();
    }

    // grabs first card in list
    public CardData GetCard(int level) {
        // The tier's list must hold at least one copy, since reading index 0 of an empty list
        // throws. A level outside 1 to 5 returns null.
        switch (level) {
            case 1:
                CardData card1 = star1[0];
                star1.RemoveAt(0);
                return card1;
            case 2:
                CardData card2 = star2[0];
                star2.RemoveAt(0);
                return card2;
            case 3:
                CardData card3 = star3[0];
                star3.RemoveAt(0);
                return card3;
            case 4:
                CardData card4 = star4[0];
                star4.RemoveAt(0);
                return card4;
            case 5:
                CardData card5 = star5[0];
                star5.RemoveAt(0);
                return card5;
            default:
                return null;
        }
    }

    private void AddMultipleCards(int amount, CardData data, List<CardData> pool) {
        for (int i = 0; i < amount; i++) {
            pool.Add(data);
        }
    }

    public void ReturnCard(Card card) {
        // A merged card gives back every copy it was built from: level 2 returns 3, level 3
        // returns 9, any other level 1.
        int cardAmount = card.level == 3 ? 9 : card.level == 2 ? 3 : 1;
        // Copies are added to the back of the tier without shuffling, so GetCard reaches them only
        // after the copies already ahead of them, unless Shuffle runs first.
        switch (card.data.cost) {
            case 1:
                AddMultipleCards(cardAmount, card.data, star1);

                break;
            case 2:

                AddMultipleCards(cardAmount, card.data, star2);
                break;
            case 3:

                AddMultipleCards(cardAmount, card.data, star3);
                break;
            case 4:

                AddMultipleCards(cardAmount, card.data, star4);
                break;
            case 5:

                AddMultipleCards(cardAmount, card.data, star5);
                break;
            default:
                Debug.Log("You can't return that!?  " + card.data.cardName);
                break;
        }
    }

    public void ReturnCard(List<Card> cards) {
        for (int i = 0; i < cards.Count; i++) {
            // A human's hand and market keep empty slots, which hold no copies.
            if (cards[i] != null) {
                ReturnCard(cards[i]);
            }
        }
    }

    /// <summary>
    /// The default of -1 shuffles every tier; a value from 1 to 5 shuffles only that tier, and any
    /// other value just logs an error.
    /// </summary>
    public void Shuffle(int costToShuffle = -1) {
        switch (costToShuffle) {
            case -1:
                star1.Shuffle();
                star2.Shuffle();
                star3.Shuffle();
                star4.Shuffle();
                star5.Shuffle();
                break;
            case 1:
                star1.Shuffle();
                break;
            case 2:
                star2.Shuffle();
                break;
            case 3:
                star3.Shuffle();
                break;
            case 4:
                star4.Shuffle();
                break;
            case 5:
                star5.Shuffle();
                break;
            default:
                Debug.LogError("Invalid deck index  " + costToShuffle);
                break;
        }
    }
}
