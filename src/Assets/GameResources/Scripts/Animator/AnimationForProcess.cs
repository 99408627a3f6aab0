/*
 * Matches an animator state to a process duration read from an animator float parameter. In
 * one-shot mode the state's speed multiplier is scaled so that one pass lasts exactly that
 * duration, and it is reset to 1 on exit. In cycled mode the animation runs at its own speed, and
 * a completion bool is raised once the time elapsed since entering the state reaches the duration.
 */
using UnityEngine;

/// <summary>
/// Проигрывает анимацию за определенное количество секунд
/// </summary>
public class AnimationForProcess : StateMachineBehaviour {
    public const int ANIMATION_PARAMETER_PROCESS_TIME = 949206549;
    const int ANIMATION_PARAMETER_SPEED_MULTIPLIER = -1620466655;
    const int ANIMATION_PARAMETER_PROCESS_COMPLETE = 266647363;

    [SerializeField]
    private bool CycledProcess;


    float AnimationLength;
    float TimePassed;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        TimePassed = 0;
        if (!CycledProcess) {
            // This is the state's length times its multiplier. Speed stays at 0 until an update
            // reads a positive process time.
            AnimationLength = stateInfo.length * stateInfo.speedMultiplier;
            animator.SetFloat(ANIMATION_PARAMETER_SPEED_MULTIPLIER, 0);
        }
        else {
            animator.SetBool(ANIMATION_PARAMETER_PROCESS_COMPLETE, false);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        TimePassed += Time.deltaTime;
        float totalProcessTimeInSeconds = animator.GetFloat(ANIMATION_PARAMETER_PROCESS_TIME);

        if (!CycledProcess) {
            if (totalProcessTimeInSeconds > 0) {
                // A 2-second animation with a 10-second process gives a multiplier of 0.2, so one
                // pass takes 10 seconds. A zero or negative time leaves the animation frozen.
                animator.SetFloat(ANIMATION_PARAMETER_SPEED_MULTIPLIER, AnimationLength / totalProcessTimeInSeconds);
            }
        } else {
            // Time is counted from state entry, so re-entering the state restarts the wait. A
            // duration of 0 or less sets the flag on the first update.
            if (TimePassed >= totalProcessTimeInSeconds) {
                animator.SetBool(ANIMATION_PARAMETER_PROCESS_COMPLETE, true);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (!CycledProcess) {
            animator.SetFloat(ANIMATION_PARAMETER_SPEED_MULTIPLIER, 1f);
        }
    }
}
