/*
 * Lets a world-space card be dragged with the mouse. Pressing stores the card in the static
 * currentDraging and remembers its parent slot's index. Dragging makes the card follow the cursor.
 * Releasing hands the card to the first Drop-tagged zone under it, through that zone's validation
 * and drop callbacks.
 */
using UnityEngine;

public class DraggableObject : MonoBehaviour {
    public static DraggableObject currentDraging;
    public int originalIndex;
    public string dropTag = "Drop";
    public delegate bool DropValidation(Card card, int childCount);
    public DropValidation onDropValidation;
    public bool canChangeParent = true;

    private const string DROP_LAYER = "Card";
    private const string DRAG_LAYER = "Draggable";

    private void OnMouseDown() {
        if (Input.GetMouseButtonDown(0)) {
            currentDraging = this;
            // The card's parent must carry a DroppableObject; its index is what the drop callback
            // later receives as the starting slot.
            originalIndex = transform.parent.GetComponent<DroppableObject>().index;
            // The drag sorting layer draws the card above the others until OnMouseUp restores the
            // card layer.
            GetComponentInChildren<Canvas>().sortingLayerName = DRAG_LAYER;
        }
    }

    private void OnMouseDrag() {
        Vector3 mouseMovePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Zeroing z keeps the card on the plane tested by the 2D raycasts instead of at the
        // camera's depth.
        mouseMovePosition.z = 0;
        transform.position = mouseMovePosition;

        Transform detectedDropZone = null;

        RaycastHit2D[] hits = Physics2D.RaycastAll(mouseMovePosition, Vector2.zero);
        for (int i = 0; i < hits.Length; i++) {
            if (hits[i].collider.tag == dropTag) {
                detectedDropZone = hits[i].transform;
                break;
            }
        }

        if (detectedDropZone != null) {
            Card card = GetComponent<MiniCard>().card;
            if (card != null) {
                detectedDropZone.GetComponent<SpriteHorizontalLayoutGroup>()?.Refresh();
            }
            for (int i = 0; i < detectedDropZone.childCount; i++) {
                if (transform.position.x < detectedDropZone.GetChild(i).transform.position.x) {
                    detectedDropZone.GetComponent<SpriteHorizontalLayoutGroup>()?.Refresh();
                    break;
                }
            }
        }
    }

    private void OnMouseUp() {
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Vector2.zero);
        for (int i = 0; i < hits.Length; i++) {
            if (hits[i].collider.tag == dropTag) {
                Card card = GetComponent<MiniCard>().card;
                DroppableObject drop = hits[i].transform.GetComponent<DroppableObject>();
                if (!drop.onDropValidation(card, hits[i].transform.childCount)) {
                    break;
                }
                drop.onDropFunction(transform, originalIndex, drop.index);
                // With canChangeParent false, the callback alone decides where the card ends up,
                // and originalIndex stays unchanged.
                if (!canChangeParent) {
                    break;
                }
                originalIndex = drop.index;
                transform.SetParent(hits[i].transform);
                break;
            }
        }

        currentDraging = null;
        GetComponentInChildren<Canvas>().sortingLayerName = DROP_LAYER;
        // Runs whether or not a zone took the card, so a card dropped on no zone snaps back to its
        // old slot.
        transform.localPosition = Vector3.back;
    }
}
