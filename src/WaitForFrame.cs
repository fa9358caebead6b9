using UnityEngine;

/// <summary>
/// フレーム待ち.
/// </summary>
public class WaitForFrame : CustomYieldInstruction
{
	#region ## Member variable ##
	private int endFrame;
	#endregion

	#region ## Constructor ##
	/// <summary>
	/// コンストラクタ.
	/// 指定したフレーム数だけ待つ
	/// </summary>
	public WaitForFrame(int waitFrame)
	{
		// Example: created on frame 100 with waitFrame 3, waiting ends when frameCount reaches
		// 103; 0 or less never waits.
		endFrame = waitFrame + Time.frameCount;
	}
	#endregion

	#region ## Method ##
	/// <summary>
	/// Gets a value indicating whether this <see cref="WaitForFrame"/> should wait.
	/// keepWaitingの値がfalseになるまで待つ
	/// </summary>
	/// <value><c>true</c> if should wait; otherwise, <c>false</c>.</value>
	public override bool keepWaiting
	{
		get
		{
			if (endFrame <= Time.frameCount)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}
	#endregion
}
