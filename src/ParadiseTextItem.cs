using UnityEngine;

/// <summary>
/// 楽園の吹き出し（猫の発言・電車の乗客のコメント）
/// </summary>
public class ParadiseTextItem : MonoBehaviour
{
	/// <summary>
	/// 表示時間
	/// </summary>
	private const float DispTime = 5f;

	[SerializeField]
	private UILabel textLabel = null;

	/// <summary>
	/// 表示中
	/// </summary>
	public bool isUse = false;

	private float dispCount = 0f;

	/// <summary>
	/// 文章を出す（表示中なら出し直し）
	/// </summary>
	public void Initialize(string text)
	{
		textLabel.text = text;
		dispCount = DispTime;
		isUse = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 隠す
	/// </summary>
	public void Stop()
	{
		isUse = false;
		gameObject.SetActive(false);
	}

	void Update()
	{
		if(!isUse)
		{
			return;
		}

		dispCount -= Time.deltaTime;
		if(dispCount <= 0f)
		{
			Stop();
		}
	}
}
