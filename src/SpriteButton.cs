/*
 * Forwards a mouse release on this object's collider to its card, passing 0 for the left button
 * and 1 for the right.
 */
using UnityEngine;

public class SpriteButton : MonoBehaviour
{
    public MiniCard card;

    void OnMouseUp()
    {
        if (Input.GetMouseButtonUp(0))
        {
            card.Click(0);
        }

        else if (Input.GetMouseButtonUp(1))
        {
            card.Click(1);
        }
    }
}
