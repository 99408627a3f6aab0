using UnityEngine;

/// <summary>
/// For some animations, we need to play short empty animation at last layers if no corresponding state was defined
/// </summary>
[SharedBetweenAnimators]
public class ComplexAnimation : StateMachineBehaviour {
    private static int EMPTY_ANIMATION_HASH = -1459219776;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Only the base layer drives the rest: layers 1 and up play the same-named state if they
        // have one, or else the empty animation.
        if (layerIndex == 0) {
            for (int i = 1; i < animator.layerCount; i++) {
                if (animator.HasState(i, stateInfo.shortNameHash)) {
                    animator.Play(stateInfo.shortNameHash, i);
                }
                else {
                    animator.Play(EMPTY_ANIMATION_HASH, i);
                }
            }
        }
    }
}
