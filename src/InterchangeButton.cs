/*
 * Reverses an Animator state by flipping a speed parameter between 1 and -1, replaying the state
 * from its start or end when it is resting there.
 */
using UnityEngine;

public class InterchangeButton : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	const string SpeedParamName = "MovementSpeed";

	private void OpenInterchange()
	{
		var info = animator.GetCurrentAnimatorStateInfo(0);
		var currentSpeed = animator.GetFloat(SpeedParamName);
		if (currentSpeed < 1f)
		{
			animator.SetFloat(SpeedParamName, 1f);
			// A state resting at time 0 or 1 is restarted at that end so the new direction takes
			// effect.
			if (info.normalizedTime <= 0f)
			{
				animator.Play(info.fullPathHash, 0, 0f);
			}
		}
		else
		{
			animator.SetFloat(SpeedParamName, -1f);
			if (info.normalizedTime >= 1f)
			{
				animator.Play(info.fullPathHash, 0, 1f);
			}
		}
	}
}
