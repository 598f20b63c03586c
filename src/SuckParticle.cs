/*
 * Moves every trail of a particle toward a target point and destroys the object once its duration
 * ends.
 */
using DG.Tweening;
using UnityEngine;

public class SuckParticle : MonoBehaviour
{
    public TrailRenderer[] trailRenderer;
    public float duration;

    public void Setup(Vector3 endVector)
    {
        // The travel time is the duration minus half a second, with a minimum of 0.5. A duration
        // of 2 moves for 1.5 seconds; a duration of 0.8 moves for 0.5.
        float speed = Mathf.Max(0.5f, duration - 0.5f);

        for (int i = 0; i < trailRenderer.Length; i++)
        {
            trailRenderer[i].enabled = true;
            trailRenderer[i].transform.DOMove(endVector, speed);
        }

        Destroy(gameObject, duration);
    }
}
