/*
 * Drives a set of particle effects, each with an optional sound, from touches on this object
 * through TouchBehaviour. Awake records each system's rate over time, sets that rate to zero and
 * keeps the system playing, so emission is switched by restoring or zeroing the rate rather than
 * by Play and Stop. Awake also sets the touch checks that the base Start subscribes. Taps toggle
 * effects, start held effects or emit bursts, swipes emit bursts, and the tracked touch ending
 * stops held effects.
 */
using UnityEngine;

public class OnTap_ParticleEffects : TouchBehaviour
{
    [SerializeField]
    public Effect[] particles;
    [SerializeField]
    public CamSourceType _camSourceType;

    [System.Serializable]
    public struct Effect
    {
        public ActivationType activationType;
        public ParticleSystem particlePrefab;
        public AudioSource audioClip;
        public bool collide;
        public float initialRateOverTime;
        public float burstAmount;

    }

    protected override void Awake()
    {
        SetCamSourceType(_camSourceType);

        // Indexing instead of foreach is needed because Effect is a struct: writes to a foreach
        // copy would be lost, leaving initialRateOverTime and burstAmount unset in the array.
        for (int x = 0; x < particles.Length; x++)
        {
            particles[x].initialRateOverTime = particles[x].particlePrefab.emission.rateOverTime.constant;

            // These calls only set flags. The base Start reads them after Awake to choose which
            // handlers run. Hold effects start through the tap check and stop through the end
            // check, which is always subscribed.
            switch (particles[x].activationType)
            {
                case ActivationType.toggle:
                    ActivateTapCheck();
                    break;
                case ActivationType.hold:
                    ActivateTapCheck();
                    break;
                case ActivationType.burstOnSwipe:
                    ActivateSwipeCheck();
                    break;
                case ActivationType.burstOnTap:
                    ActivateTapCheck();
                    break;
                default:
                    break;
            }

            ParticleSystem.EmissionModule em = particles[x].particlePrefab.emission;
            em.rateOverTime = 0;

            // Only a single configured burst is read, taking its minimum count. With zero bursts
            // or several, the inspector's burstAmount is kept.
            if (em.burstCount == 1)
            {
                ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[em.burstCount];
                em.GetBursts(bursts);
                particles[x].burstAmount = bursts[0].minCount;
            }


            // The system is left playing at rate zero, so CustomPlay only has to restore the rate
            // to resume emission.
            if (particles[x].particlePrefab.isStopped)
            {
                particles[x].particlePrefab.Play();
            }

            SetCollideValue(particles[x]);
        }
    }

    protected override void ActionOnTap()
    {
        foreach (Effect effect in particles)
        {
            // Each effect matches at most one branch. burstOnSwipe effects are ignored here and
            // are handled by ActionOnTouchSwipe.
            if (effect.activationType == ActivationType.toggle && !Emitting(effect))
            {
                CustomPlay(effect);
                AudioPlay(effect);
            }
            else if (effect.activationType == ActivationType.toggle && Emitting(effect))
            {
                CustomStop(effect);
                AudioStop(effect);
            }
            else if (effect.activationType == ActivationType.hold && !Emitting(effect))
            {
                CustomPlay(effect);
                AudioPlay(effect);
            }
            else if (effect.activationType == ActivationType.burstOnTap && !Emitting(effect))
            {
                CustomBurst(effect);
                AudioPlay(effect);
            }
        }
    }

    protected override void ActionOnTouchSwipe()
    {
        foreach (Effect effect in particles)
        {
            if (effect.activationType == ActivationType.burstOnSwipe)
            {
                CustomBurst(effect);
                AudioPlay(effect);
            }
        }
    }

    protected override void ActionOnTouchEnd()
    {
        foreach (Effect effect in particles)
        {
            if (effect.activationType == ActivationType.hold && Emitting(effect))
            {
                CustomStop(effect);
                AudioStop(effect);
            }
        }
    }

    /// <summary>
    /// An effect counts as emitting when its current rate equals the rate captured in Awake, so the
    /// zero set by Awake or CustomStop reads as not emitting. The collision setting is also
    /// reapplied as a side step.
    /// </summary>
    bool Emitting(Effect e)
    {
        SetCollideValue(e);

        return e.particlePrefab.emission.rateOverTime.constant == e.initialRateOverTime;
    }

    void CustomPlay(Effect e)
    {
        SetCollideValue(e);

        if (e.particlePrefab != null)
        {
            ParticleSystem.EmissionModule em = e.particlePrefab.emission;
            em.rateOverTime = e.initialRateOverTime;
        }
    }

    void CustomStop(Effect e)
    {
        if (e.particlePrefab != null)
        {
            ParticleSystem.EmissionModule em = e.particlePrefab.emission;
            em.rateOverTime = 0;
        }
    }

    void CustomBurst(Effect e)
    {
        if (e.particlePrefab != null)
        {
            // Emits the burst size from Awake or the inspector; a size of 20.7 emits 20 particles.
            e.particlePrefab.Emit((int)e.burstAmount);
        }

		if(GetComponent<Wobble>()){
			GetComponent<Wobble>().BaseAnimCalcs();
		}
    }

    void AudioPlay(Effect e)
    {
        if (e.audioClip != null)
        {
            // A clip that is already playing is not restarted, so repeated bursts do not cut the
            // sound short.
            if (!e.audioClip.isPlaying)
            {
                e.audioClip.Play();
            }
        }
    }

    void AudioStop(Effect e)
    {
        if (e.audioClip != null)
        {
            e.audioClip.Stop();
        }
    }

    void SetCollideValue(Effect e)
    {
        ParticleSystem.CollisionModule coll = e.particlePrefab.collision;
        coll.enabled = e.collide;
    }
}
