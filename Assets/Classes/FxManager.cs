/*
 * Bird calls this singleton, set in Awake, on hits, kills and burn-outs: a hit splashes along the
 * arrow's velocity, a kill adds feathers, a burn-out makes flames. One emitter serves each effect,
 * so every call moves it to the bird first.
 */
using UnityEngine;

// The effects of hit and killed birds: blood splashes (SpriteManager), feathers and flames (emitters)
public class FxManager : MonoBehaviour
{
    public static FxManager singleton;

    public SpriteManager _SpriteManager;
    public ParticleEmitter _FxFeathers;
    public ParticleEmitter _FxBurn;
    public float _SplashSpeed = 0.3f;

    void Awake()
    {
        singleton = this;
    }

    public void EvBirdHitByArrow(Bird coBird, Arrow coArrow)
    {
        Splash(coBird.Position, coArrow.CORigidbody.velocity);
    }

    public void EvBirdKilledByArrow(Bird coBird, Arrow coArrow)
    {
        EvBirdKilled(coBird, coArrow.CORigidbody.velocity);
    }

    public void EvBirdKilled(Bird coBird, Vector3 vDir)
    {
        Splash(coBird.Position, vDir);
        Emit(_FxFeathers, coBird.Position);
    }

    public void EvBirdBurnOut(Bird coBird)
    {
        Emit(_FxBurn, coBird.Position);
    }

    void Splash(Vector3 vPos, Vector3 vDir)
    {
        // The splash always moves at _SplashSpeed whatever the arrow's speed, with a random
        // rotation, flipped when the direction points left.
        _SpriteManager.Emit(vPos, vDir.normalized * _SplashSpeed, UnityEngine.Random.Range(0.0f, 360.0f), vDir.x < 0.0f);
    }

    void Emit(ParticleEmitter coEmitter, Vector3 vPos)
    {
        coEmitter.transform.position = vPos;
        coEmitter.Emit();
    }
}
