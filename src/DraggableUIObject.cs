/*
 * Drags a UI image within its layout parent. On begin it leaves a placeholder at its sibling
 * position and moves under the DraggableHubUI so it draws on top. While dragging it moves that
 * placeholder before the first sibling to the right of the pointer. On end it returns to its
 * parent at the last chosen index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DraggableUIObject : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
    private Image representationImage;
    public Transform originalParent;
    private int parentIndex;

    private void Start() {
        representationImage = GetComponent<Image>();
        originalParent = transform.parent;
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) {
        DraggableHubUI.instance.currentDraging = this;
        parentIndex = transform.GetSiblingIndex();
        DraggableHubUI.instance.SetPlaceholderParent(originalParent, parentIndex);

        transform.SetParent(DraggableHubUI.instance.transform, true);

        // Turning off raycasts lets pointer events reach the UI beneath the dragged image.
        representationImage.raycastTarget = false;
    }

    void IDragHandler.OnDrag(PointerEventData eventData) {
        transform.position = new Vector3(eventData.position.x, eventData.position.y, 0.0f);

        Debug.Log("Eventdata position:  " + eventData.position.ToString());
        for (int i = 0; i < originalParent.childCount; i++) {
            if (transform.position.x < originalParent.GetChild(i).transform.position.x) {
                // Skipping the placeholder itself keeps the index from moving onto the position
                // the placeholder already holds.
                if (originalParent.GetChild(i) != DraggableHubUI.instance.draggablePlaceholder) {
                    parentIndex = i;
                    DraggableHubUI.instance.SetPlaceholderIndex(i);
                }
                break;
            }
        }

    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData) {
        DraggableHubUI.instance.currentDraging = null;
        representationImage.raycastTarget = true;
        DraggableHubUI.instance.ReturnPlaceholder();
        transform.SetParent(originalParent);
        transform.SetSiblingIndex(parentIndex);
        transform.localPosition = Vector3.zero;
    }

}
