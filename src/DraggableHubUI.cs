using UnityEngine;

/// <summary>
/// The one hub that dragged UI entries move under; its placeholder keeps the dragged entry's place
/// in its list while it is dragged.
/// </summary>
public class DraggableHubUI : MonoBehaviour
{
    public static DraggableHubUI instance;
    public DraggableUIObject currentDraging;
    public Transform draggablePlaceholder;

    void Awake()
    {
        instance = this;
    }

    public void SetPlaceholderParent(Transform parent, int index)
    {
        draggablePlaceholder.SetParent(parent, false);
        draggablePlaceholder.SetSiblingIndex(index);
    }

    public void SetPlaceholderIndex(int index)
    {
        draggablePlaceholder.SetSiblingIndex(index);
    }

    public void ReturnPlaceholder()
    {
        draggablePlaceholder.SetParent(transform, false);
    }
}
