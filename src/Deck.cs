/*
 * A generic ordered card list where null or default entries act as empty slots: FillDefault
 * reserves slots, AddNull fills the first gap, Draw takes from the front and GetDuplicates finds
 * matches by IsSame.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Deck<T> where T : IShuffleable {
    public List<T> cards = new List<T>();
    public int Count {
        get {
            return cards.Count;
        }
    }

    public void FillDefault(int filledSize) {
        for (int i = 0; i < filledSize; i++) {
            cards.Add(default(T));
        }
    }

    public void ResetDeck() {
        cards.Clear();
    }

    public void Add(T card) {
        cards.Add(card);
    }

    /// <summary>
    /// Returns the index of the slot it filled, or -1 when no entry is null, in which case the card
    /// is not stored.
    /// </summary>
    public int AddNull(T card) {
        for (int i = 0; i < Count; i++) {
            if (cards[i] == null) {
                cards[i] = card;
                return i;
            }
        }
        return -1;
    }

    public T Draw() {
        if (cards.Count == 0) {
            return default(T);
        }
        T draw = cards[0];
        cards.RemoveAt(0);
        return draw;
    }

    public T Remove(int index) {
        // An index at or past Count returns default and leaves the list unchanged.
        if (!(cards.Count > index)) {
            return default(T);
        }

        T remove = cards[index];
        cards.RemoveAt(index);
        return remove;
    }

    public List<int> GetDuplicates(T card) {
        List<int> indices = new List<int>();
        for (int i = 0; i < cards.Count; i++) {
            if (cards[i] == null) {
                continue;
            }
            if (cards[i].IsSame(card)) {
                indices.Add(i);
            }
        }
        return indices;
    }
}
