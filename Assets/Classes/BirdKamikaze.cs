/*
 * Changes only how the bird moves near _Pumpkin; its kills raise the kamikaze events.
 */
using System;
using UnityEngine;

// The kamikaze bird: once near the pumpkin it dives at it, and is gone when it gets there
public class BirdKamikaze : Bird
{
    public static event Action<BirdKamikaze, Arrow> EventBirdKamikazeKilledByArrow;
    public static event Action<Bird, PowerDuck> EventBirdKamikazeKilledByPowerDuck;

    public Transform _Pumpkin;
    public float _DiveDistX = 20.0f;

    protected override void Move()
    {
        Vector3 vToPumpkin = _Pumpkin.position - Position;
        vToPumpkin.z = 0.0f;

        // Far away (more than _DiveDistX on x) or flying away from the pumpkin, the bird moves as
        // usual; otherwise it heads straight at the pumpkin at its horizontal speed, ignoring
        // depth. Example: pumpkin at x -24, bird at -10 flying left: dx -14 is within 20 and dx *
        // SpeedX > 0, so it dives.
        if (Mathf.Abs(vToPumpkin.x) > _DiveDistX || vToPumpkin.x * SpeedX < 0.0f)
        {
            base.Move();
            return;
        }

        float fStep = Mathf.Abs(SpeedX) * 30.0f * Time.deltaTime;
        // Ends when the remaining distance fits in one step, so it never overshoots.
        if (vToPumpkin.magnitude <= fStep)
        {
            EvLeftScreen();
        }
        else
        {
            m_COTransform.position += vToPumpkin.normalized * fStep;
        }
    }

    protected override void RaiseKilledByArrow(Arrow coArrow)
    {
        if (EventBirdKamikazeKilledByArrow != null)
        {
            EventBirdKamikazeKilledByArrow(this, coArrow);
        }
    }

    protected override void RaiseKilledByPowerDuck(PowerDuck coPowerDuck)
    {
        if (EventBirdKamikazeKilledByPowerDuck != null)
        {
            EventBirdKamikazeKilledByPowerDuck(this, coPowerDuck);
        }
    }
}
