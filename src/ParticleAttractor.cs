/// Attracts particles to a certain position in the world.

using UnityEngine;
using System.Collections.Generic;

public class ParticleAttractor : MonoBehaviour {
    /// <summary>
    /// Seconds the pull takes after the delay; the interpolation factor is 0 until the delay, reaches 1
    /// at delay plus lerpTime and stays there.
    /// </summary>
    public float lerpTime = 2.5f;

    private ParticleSystem m_System;
    private ParticleSystem.Particle[] m_Particles;

    private float currentLerpTime;
    public float delay;

    GameObject targetObj;
    Vector3 targetOffset;
    HitTargetCallback hitTargetCallback;
    public LerpType lerpType;

    void Start() {
    }

    /// <summary>
    /// Sets the target and callback and moves the emitter to pos. Resetting currentLerpTime to zero
    /// restarts both the delay and the pull.
    /// </summary>
    public void play(Vector3 pos, GameObject target, Vector3 offset, HitTargetCallback callback) {
        targetObj = target;
        targetOffset = offset;
        hitTargetCallback = callback;
        transform.position = pos;
        currentLerpTime = 0;
    }

    void Update() {
    }

    void LateUpdate() {
        InitializeIfNeeded();
        if (!m_System.isPlaying)
            return;

        // Update the time we've spent lerping

        currentLerpTime += Time.deltaTime;
        // Clamping keeps t from rising past 1.
        if (currentLerpTime - delay > lerpTime) {
            currentLerpTime = lerpTime + delay;
        }

        // Calculate the interpolation factor (0 until the delay ends)
        float t = Mathf.Max(0, (currentLerpTime - delay) / lerpTime);

        // Loop through all the particles in our world and update their position
        Vector3 pos = targetObj ? targetObj.transform.position + targetOffset : transform.position;    
        // The goal is the target plus its offset, or the emitter itself when there is no target.
        // GetParticles fills the buffer sized in InitializeIfNeeded.
        int particlesNb = m_System.GetParticles(m_Particles);
        for (int i = 0; i < particlesNb; i++) {
            if (lerpType == LerpType.Position) {
                // Only particles older than delay are pulled. Their velocity is zeroed and each
                // frame closes a t-squared share of the gap: with lerpTime 2.5 and no delay, a
                // quarter of the gap closes per frame at 1.25 s.
                if (m_Particles[i].remainingLifetime < m_Particles[i].startLifetime - delay) {
                    m_Particles[i].velocity = Vector3.zero;
                    m_Particles[i].position = Vector3.Lerp(m_Particles[i].position, pos, t * t);
                    Debug.Log((currentLerpTime - delay) + " / " + lerpTime);
                }
            }
            else if (lerpType == LerpType.Velocity) {
                // Steers toward the goal at speed 3. Vector3.Lerp clamps its factor, so with t*t*6
                // the velocity turns fully once t passes about 0.41, which is near 1 s when
                // lerpTime is 2.5.
                m_Particles[i].velocity = Vector3.Lerp(m_Particles[i].velocity,
                    (pos - m_Particles[i].position).normalized * 3f,
                    t * t * 6);
            }

        }

        // Copy altered particles back into particle world
        m_System.SetParticles(m_Particles, particlesNb);
    }

    private void InitializeIfNeeded() {
        if (m_System == null)
            m_System = GetComponent<ParticleSystem>();

        // The buffer grows when maxParticles rises, so GetParticles always has room.
        if (m_Particles == null || m_Particles.Length < m_System.main.maxParticles)
            m_Particles = new ParticleSystem.Particle[m_System.main.maxParticles];

        // Trigger slot 0 is filled once with the target's BoxCollider2D, and OnParticleTrigger
        // depends on it for its Enter events.
        if (m_System.trigger.GetCollider(0) == null && targetObj != null) {
            m_System.trigger.SetCollider(0, targetObj.GetComponent<BoxCollider2D>());

        }
    }

    private void OnParticleTrigger () {
        List<ParticleSystem.Particle> enter = new List<ParticleSystem.Particle>();
        int numEnter = m_System.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, enter);
        for (int i = 0; i < numEnter; i++) {
            ParticleSystem.Particle p = enter[i];
            if (hitTargetCallback != null) {
                hitTargetCallback(p);
            }
            enter[i] = p;
        }
    }

    public enum LerpType {Position, Velocity};

    public delegate void HitTargetCallback(ParticleSystem.Particle p);
}
