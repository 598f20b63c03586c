/*
 * Fades an attached sprite from opaque to transparent over a given time. Call Fade to read the
 * SpriteRenderer and start the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteFadeAway : MonoBehaviour
{
    float duration = 1;
    float currentTime;

    Color color = Color.white;

    SpriteRenderer sprite;

    public void Fade(float duration)
    {
        this.duration = duration;

        sprite = GetComponent<SpriteRenderer>();

        StartCoroutine(FadeAway());
    }

    IEnumerator FadeAway()
    {
        // The elapsed time is never reset, so the fade runs once per component.
        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;

            yield return null;

            // Alpha is set after the frame yield, so the first frame stays opaque. Lerp clamps, so
            // the last step reaches 0. For example, with duration 2 at 0.5 seconds the alpha is
            // 0.75. The base color is white, so any earlier tint is replaced.
            color.a = Mathf.Lerp(1, 0, currentTime / duration);
            
            sprite.color = color;
        }
    }
}
