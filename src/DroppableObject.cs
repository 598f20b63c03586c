/*
 * Marks a slot that a DraggableObject can drop into. Setup stores the slot index passed to drops
 * and the validation and drop callbacks that a released card invokes.
 */
using UnityEngine;

public class DroppableObject : MonoBehaviour {
    public delegate bool DropValidation(Card card, int childCount);

    public DropValidation onDropValidation;

    public delegate void DropFunction(Transform original, int index, int insertIndex);

    public DropFunction onDropFunction;

    public int index;

    public void Setup(int index, DropValidation validateFunction, DropFunction dropFunction) {
        this.index = index;
        onDropValidation = validateFunction;
        onDropFunction = dropFunction;
    }

    private void OnTriggerEnter2D(Collider2D col) {
    }
}
