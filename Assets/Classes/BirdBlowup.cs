/*
 * Makes a bird that never rides an arrow and never falls or burns: whatever the death, the one
 * explosion emitter is moved to it and fired, and the bird goes straight back to the pool. Its
 * kills raise the blowup events in place of Bird's by-arrow and by-power-duck ones.
 */
using System;
using UnityEngine;

// The blowup bird: it explodes when it dies, so no arrow carries it
public class BirdBlowup : Bird
{
    public static event Action<BirdBlowup, Arrow> EventBirdBlowupKilledByArrow;
    public static event Action<Bird, PowerDuck> EventBirdBlowupKilledByPowerDuck;

    public ParticleEmitter _FxExplosion;

    public override bool CanStuckInArrow
    {
        get { return false; }
    }

    protected override void EvDeath(bool bBurn, Vector3 vVelocity)
    {
        _FxExplosion.transform.position = Position;
        _FxExplosion.Emit();
        Disable();
    }

    protected override void RaiseKilledByArrow(Arrow coArrow)
    {
        if (EventBirdBlowupKilledByArrow != null)
        {
            EventBirdBlowupKilledByArrow(this, coArrow);
        }
    }

    protected override void RaiseKilledByPowerDuck(PowerDuck coPowerDuck)
    {
        if (EventBirdBlowupKilledByPowerDuck != null)
        {
            EventBirdBlowupKilledByPowerDuck(this, coPowerDuck);
        }
    }
}
