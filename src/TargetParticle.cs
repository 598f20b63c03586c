/*
 * Moves every trail of a particle toward a target point and destroys the object after its
 * duration.
 */
using DG.Tweening;
using UnityEngine;

public class TargetParticle : MonoBehaviour
{
    public TrailRenderer[] trailRenderer;
    public float duration;

    public void Setup(Vector3 endVector)
    {
        // The travel time is the duration minus half a second, with a minimum of 0.5. A duration
        // of 1.2 moves for 0.7 seconds.
        float speed = Mathf.Max(0.5f, duration - 0.5f);

        for (int i = 0; i < trailRenderer.Length; i++)
        {
            trailRenderer[i].enabled = true;
            trailRenderer[i].transform.DOMove(endVector, speed);
        }

        Destroy(gameObject, duration);
    }
}
