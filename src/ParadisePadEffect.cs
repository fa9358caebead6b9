/*
 * Moves a pooled marker along a quadratic Bézier curve. Initialize sets the start, control and end
 * points and shows it. Update advances it each frame until it arrives, then hides it and clears
 * isUse so the caller can use it again.
 */
using UnityEngine;

/// <summary>
/// 肉球エフェクト（猫の位置からポイントゲージへ曲線で飛ぶ）
/// </summary>
public class ParadisePadEffect : MonoBehaviour
{
	/// <summary>
	/// 使用中（飛んでいる間）
	/// </summary>
	public bool isUse = false;

	private float time = 1f;
	private float count = 0f;
	private Vector3 startPos = Vector3.zero;
	private Vector3 middlePos = Vector3.zero;
	private Vector3 endPos = Vector3.zero;

	/// <summary>
	/// 初期化（time秒でstartPosからmiddlePosを制御点にしてendPosへ）
	/// </summary>
	public void Initialize(float time, Vector3 startPos, Vector3 middlePos, Vector3 endPos)
	{
		// A zero or negative time becomes one second, so count / time never divides by zero.
		this.time = time > 0f ? time : 1f;
		this.startPos = startPos;
		this.middlePos = middlePos;
		this.endPos = endPos;
		count = 0f;
		isUse = true;

		transform.localPosition = startPos;
		gameObject.SetActive(true);
	}

	void Update()
	{
		if(!isUse)
		{
			return;
		}

		count += Time.deltaTime;
		float t = Mathf.Clamp01(count / time);

		// 2次ベジェ曲線
		float u = 1f - t;
		transform.localPosition = startPos * (u * u) + middlePos * (2f * u * t) + endPos * (t * t);

		// 着いたら隠して次に使えるようにする
		if(t >= 1f)
		{
			isUse = false;
			gameObject.SetActive(false);
		}
	}
}
