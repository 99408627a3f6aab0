/*
 * Plays a named animation state on the assigned animator once the inherited logic reports that
 * every trigger is complete.
 */
using UnityEngine;

public class TriggeredAnimation : TriggeredBehaviour
{
	[SerializeField] private Animator				_TargetAnimator;
	[SerializeField] private string					_AnimationName;
	
	protected override void TriggersComplete()
	{
		base.TriggersComplete();

		_TargetAnimator.Play(AnimatorStringsHashesCache.GetStringHash(_AnimationName));
	}
}
