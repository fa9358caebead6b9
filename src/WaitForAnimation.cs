using UnityEngine;

/// <summary>
/// WaitForAnimationクラス
/// </summary>
public class WaitForAnimation : CustomYieldInstruction
{
	#region ## Member variable ##
	private Animator	m_animator = null;
	private int			m_lastStateHash = 0;
	private int			m_layerNo = 0;
	#endregion

	#region ## Constructor ##
	/// <summary>
	/// アニメーション再生したいキャラクター情報を設定.
	/// </summary>
	public WaitForAnimation(Animator animator, int layerNo = 0)
	{
		// The animator must not be null and the state to wait for is whichever is current at
		// construction.
		Init(animator, layerNo, animator.GetCurrentAnimatorStateInfo(layerNo).nameHash);
	}
	#endregion

	#region ## Method ##
	private void Init(Animator animator, int layerNo, int hash)
	{
		m_layerNo = layerNo;
		m_animator = animator;
		m_lastStateHash = hash;
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="WaitForAnimation"/> should wait.
	///アニメーションを待つかどうかを返す
	/// </summary>
	public override bool keepWaiting
	{
		get
		{
			//アニメーションの実行中の場合、trueを返す

			AnimatorStateInfo asi = m_animator.GetCurrentAnimatorStateInfo(m_layerNo);
			// Stops waiting once the state changes or the clip passes one normalized play-through;
			// a looping state ends after its first loop.
			return ((asi.fullPathHash == m_lastStateHash) && (asi.normalizedTime < 1));
		}
	}
	#endregion
}
