/*
 * On state entry, stores a random integer in an animator parameter, chosen from 0 up to but not
 * including the number of RandomTransitionBehaviour instances on the animator. With 3 instances
 * the value is 0, 1 or 2.
 */
using UnityEngine;

/// <summary>
/// Рандомно выбирает одну из анимаций
/// </summary>
[SharedBetweenAnimators]
public class RandomTransitionBehaviour : StateMachineBehaviour {
    private static int RANDOM_TRANSITION_HASH = 1271903874;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetInteger(RANDOM_TRANSITION_HASH, Random.Range(0, animator.GetBehaviours<RandomTransitionBehaviour>().Length));
    }
}
