using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 通知バッジ. The counts are static, so any screen can raise or clear a notice; each badge in a
/// scene shows its noticeObject while the count of its type is above zero.
/// </summary>
public class UINotice : MonoBehaviour
{
	private static readonly Dictionary<UINoticeType, int> noticeCounts = new Dictionary<UINoticeType, int>();

	[SerializeField]
	private UINoticeType type;

	//通知中に表示するオブジェクト
	[SerializeField]
	private GameObject noticeObject;

	//件数表示（なくてもよい）
	[SerializeField]
	private UILabel countLabel;

	/// <summary>
	/// 通知のON/OFF. On counts as one.
	/// </summary>
	public static void SetNotice(UINoticeType type, bool notice)
	{
		SetNotice(type, notice ? 1 : 0);
	}

	/// <summary>
	/// 通知の件数を設定. A negative count is stored as zero.
	/// </summary>
	public static void SetNotice(UINoticeType type, int count)
	{
		noticeCounts[type] = System.Math.Max(count, 0);
	}

	/// <summary>
	/// 通知を1件減らす. It stops at zero.
	/// </summary>
	public static void SetNoticeMinusOne(UINoticeType type)
	{
		SetNotice(type, GetNotice(type) - 1);
	}

	public static int GetNotice(UINoticeType type)
	{
		int count;
		return noticeCounts.TryGetValue(type, out count) ? count : 0;
	}

	void Update()
	{
		int count = GetNotice(type);

		if (noticeObject != null && noticeObject.activeSelf != (count > 0))
		{
			noticeObject.SetActive(count > 0);
		}
		if (countLabel != null)
		{
			countLabel.text = count > 1 ? count.ToString() : string.Empty;
		}
	}
}
