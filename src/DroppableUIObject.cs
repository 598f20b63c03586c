/*
 * Makes this object a drop target for dragged UI. Hovering during a drag moves the shared
 * placeholder under this transform. Dropping makes this transform the dragged item's
 * originalParent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DroppableUIObject : MonoBehaviour, IDropHandler, IPointerEnterHandler
{
    void IDropHandler.OnDrop(PointerEventData eventData)
    {
        if(DraggableHubUI.instance.currentDraging != null)
        {
            DraggableHubUI.instance.currentDraging.originalParent = transform;
        }
    }
    
	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        if(DraggableHubUI.instance.currentDraging != null)
        {
            DraggableHubUI.instance.draggablePlaceholder.SetParent(transform);
        }
    }
}
