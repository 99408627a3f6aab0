/*
 * A level-object state that moves on to the next state once the object's animator has played its
 * current clip through, checking at the end of each frame while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class StateChangingAfterAnimation : LevelObjectState
{
    private Coroutine AnimationCoroutine;

    public override void OnEnable()
    {
        base.OnEnable();
        AnimationCoroutine = StartCoroutine(WaitForAnimation());
    }
    public override void OnDisable()
    {
        base.OnDisable();
        // Stopping the coroutine keeps a disabled state from advancing, and each new enable starts
        // a fresh wait.
        StopCoroutine(AnimationCoroutine);
    }
    IEnumerator WaitForAnimation()
    {
        yield return new WaitForEndOfFrame();

        while (true)
        {
            yield return new WaitForEndOfFrame();
            if(isActiveAndEnabled)
            {
                // Layer 0's normalizedTime counts plays of the current clip: 0.5 is halfway and 1
                // is one full playthrough.
                if (_LevelObject.LevelObjectAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                {
                    GotoNextState();
                }
            }
        }
    }

    
}
