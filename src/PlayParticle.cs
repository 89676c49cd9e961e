/// <summary>
/// PlayParticle 播放粒子特效
/// </summary>
using UnityEngine;

public class PlayParticle : MonoBehaviour 
{
    public ParticleSystem ps;
    void OnEnable()
    {
        // The particle system is found lazily, so the effect plays and stops with the object's
        // active state without inspector assignment.
        if (ps == null)
            ps = GetComponent<ParticleSystem>();
        ps.Play();
    }

    void OnDisable()
    {
        if (ps == null)
            ps = GetComponent<ParticleSystem>();
        ps.Stop();
    }
}
