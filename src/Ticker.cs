/*
 * Runs a periodic callback: each DoUpdate fires onTick at most once per 1/fps seconds. The ticker
 * ends by firing onFinish and destroying itself, either when StopCondition returns true or, if
 * none is set, when lifeTime runs out. Initialize sets both the period and the lifetime.
 */
using System;
using UnityEngine;

public class Ticker : MonoBehaviourEx {
    public event Action onTick;
    public event Action onFinish;
    //--------------------------------------------------------------------------
    private float mUpdatePeriod;
    private float mCurrentPeriod;
    private float mLifeTime;
    //--------------------------------------------------------------------------
    public Func<bool> StopCondition;
    //--------------------------------------------------------------------------
    public Ticker Initialize(float lifeTime, int fps) {
        // With fps 30 the period is about 0.033 s; with fps 0 the float division gives infinity,
        // so onTick never fires.
        mUpdatePeriod = 1.0f/fps;
        mLifeTime = lifeTime;
        return this;
    }
    //--------------------------------------------------------------------------
    //--------------------------------------------------------------------------
    public override void DoUpdate(float timeDelta) {
        // On an inactive object the whole update is skipped, so neither the lifetime nor the tick
        // period advances.
        if (!gameObject.active) {
            return;
        }

        // When StopCondition is set, the lifetime is ignored entirely.
        if (StopCondition != null) {
            if (StopCondition()) {
                if (onFinish != null) {
                    onFinish();
                }
                // The ticker removes itself, so onFinish fires once.
                Destroy(this);
                return;
            }
        }
        else {
            mLifeTime -= timeDelta;
            if (mLifeTime <= 0) {
                if (onFinish != null) {
                    onFinish();
                }
                Destroy(this);
                return;
            }
        }

        mCurrentPeriod += timeDelta;
        if (mCurrentPeriod >= mUpdatePeriod) {
            // The period is reset to 0 instead of reduced, so leftover time is dropped: with a 0.1
            // s period and a 0.25 s frame, only one tick fires.
            mCurrentPeriod = 0;
            if (onTick != null) {
                onTick();
            }
        }
    }
}
