/*
 * Plays a burst of soul particles that travel to a target. play gives the start point, target,
 * offset and hit callback to the ParticleAttractor on the same object. It then sets the first
 * emission burst to emit exactly soulNum particles, colors them by camp and starts the system.
 */
using UnityEngine;

public class SoulParticles : MonoBehaviour {
    private ParticleSystem m_System = null;
    private ParticleAttractor attractor = null;

    void Awake() {
        m_System = GetComponent<ParticleSystem>();
        attractor = GetComponent<ParticleAttractor>();
    }

	// Update is called once per frame
	void Update () {
	
    }

    public void play(Camp camp, int soulNum, Vector3 pos, GameObject target, Vector3 offset,
        ParticleAttractor.HitTargetCallback callback) {
        attractor.play(pos, target, offset, callback);

        // Bursts are copied out into an array, changed and written back as a whole. The system
        // needs at least one burst, because index 0 is used.
        ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[m_System.emission.burstCount];
        m_System.emission.GetBursts(bursts);

        // Setting min and max to the same value makes the count exact. Values above the range of
        // short wrap when cast.
        bursts[0].minCount = bursts[0].maxCount = (short)soulNum;

        m_System.emission.SetBursts(bursts);

        var main = m_System.main;
        // Human souls are red and every other camp is blue.
        main.startColor = camp == Camp.Human ? Color.red : Color.blue;

        m_System.Play();
    }
}
