/*
 * Adds nothing to Bird but its two kill events, raised instead of EventBirdKilledByArrow and
 * EventBirdKilledByPowerDuck; EventBirdKilled is still raised for it.
 */
using System;
using UnityEngine;

// The skull bird: its kills have their own events (TheGame scores them apart)
public class BirdSkull : Bird
{
    public static event Action<BirdSkull, Arrow> EventBirdSkullKilledByArrow;
    public static event Action<Bird, PowerDuck> EventBirdSkullKilledByPowerDuck;

    protected override void RaiseKilledByArrow(Arrow coArrow)
    {
        if (EventBirdSkullKilledByArrow != null)
        {
            EventBirdSkullKilledByArrow(this, coArrow);
        }
    }

    protected override void RaiseKilledByPowerDuck(PowerDuck coPowerDuck)
    {
        if (EventBirdSkullKilledByPowerDuck != null)
        {
            EventBirdSkullKilledByPowerDuck(this, coPowerDuck);
        }
    }
}
