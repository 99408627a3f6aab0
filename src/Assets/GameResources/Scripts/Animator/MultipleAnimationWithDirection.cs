using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Стейтмашины затингованные на этот скрипт ждут получения параметров ANIMATION_PARAMETER_ANGLE and ANIMATION_PARAMETER_ANIMATION_INDEX,
/// на которые будут менять свои состояния
/// </summary>
public class MultipleAnimationWithDirection : AnimationWithDirection {
    public const int ANIMATION_PARAMETER_ANIMATION_INDEX = 1140694833;
    [SerializeField]
    private List<string> AnimationNames;
    /// <summary>
    /// The index parameter picks the base name and must lie within 0..AnimationNames.Count-1, or
    /// the list indexer throws.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        int direction = animator.GetInteger(ANIMATION_PARAMETER_ANGLE);
        int index = animator.GetInteger(ANIMATION_PARAMETER_ANIMATION_INDEX);
        animator.Play(AnimationWithDirection.GetDirectionHash(AnimationNames[index], direction));
    }
}
