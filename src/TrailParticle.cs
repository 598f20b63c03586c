/*
 * Turns a particle emitter toward a target point, moves it there over its duration and plays it.
 * The object is destroyed half a second after it arrives.
 */
using DG.Tweening;
using UnityEngine;

public class TrailParticle : MonoBehaviour
{
    public ParticleSystem particles;
    public float duration;

    public void Setup(Vector3 endVector)
    {
        transform.LookAt(endVector);
        transform.DOMove(endVector, duration);

        particles.Play();

        Destroy(gameObject, duration + 0.5f);
    }
}
