/*
 * Plays one of four directional variants of a named animation. SetAnimatorAngle turns a target's
 * position relative to the animator into a direction and stores it as an integer animator
 * parameter. On every state update the behaviour reads that parameter, appends the matching suffix
 * to AnimationName and plays the resulting state by hash. As a result, the playing variant follows
 * changes of the parameter while the state is active.
 */
using System;
using UnityEngine;

/// <summary>
/// Стейтмашины затингованные на эти скрипты ждут получения параметра Angle, 
/// на который будут менять свои состояния
/// </summary>

public class AnimationWithDirection : StateMachineBehaviour {
    protected const int ANIMATION_PARAMETER_ANGLE = -1052743155;

    [SerializeField]
    protected string AnimationName;

    public static void SetAnimatorAngle(Animator animator, Vector3 animatorPosition, Vector3 targetPosition) {
        AnimationDirections direction;
        // Target to the right and above gives Up, and to the right but not above gives Right. Not
        // to the right and above gives Left, and otherwise Down. From (0,0), a target at (1,1)
        // gives Up and one at (-1,-1) gives Down. A tie on an axis counts as not greater.
        if (animatorPosition.x < targetPosition.x) {
            if (animatorPosition.y < targetPosition.y) {
                direction = AnimationDirections.Up;
            }
            else {
                direction = AnimationDirections.Right;
            }
        }
        else {
            if (animatorPosition.y < targetPosition.y) {
                direction = AnimationDirections.Left;
            }
            else {
                direction = AnimationDirections.Down;
            }
        }
        SetAnimatorAngle(animator,direction);
    }

    public static void SetAnimatorAngle(Animator animator,AnimationDirections direction) {
        // Stores the enum's integer value, which GetDirectionHash compares against.
        animator.SetInteger(ANIMATION_PARAMETER_ANGLE, Convert.ToInt32(direction));
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
       int direction = animator.GetInteger(ANIMATION_PARAMETER_ANGLE);
        // This runs on every update, so a new angle switches the variant on the next frame.
        animator.Play(GetDirectionHash(AnimationName, direction));
    }

    /// <summary>
    /// Получаем хэш по имени анимации и направлению
    /// </summary>
    protected static int  GetDirectionHash(string animationName, int angle) {
        // Any value other than Up, Right or Down falls through to "Left". For example, "Walk" with
        // Right becomes "WalkRight", whose hash comes from the cache.
        if (angle == Convert.ToInt32(AnimationDirections.Up)) {
            animationName += "Up";
        }
        else if (angle == Convert.ToInt32(AnimationDirections.Right)) {
            animationName += "Right";
        }
        else if (angle == Convert.ToInt32(AnimationDirections.Down)) {
            animationName += "Down";
        }
        else {
            animationName += "Left";
        }
        return AnimatorStringsHashesCache.GetStringHash(animationName);
    }
}
