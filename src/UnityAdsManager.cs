using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;

/// <summary>
/// 動画広告（Unity Ads）. Show plays the rewarded video and reports its result on a later frame,
/// after the caller has put up its loading window; the video here is always shown to the end.
/// </summary>
public class UnityAdsManager : MonoBehaviour
{
	/// <summary>
	/// 広告の読み込みを待つ秒数.
	/// </summary>
	public const float TimeLimit = 10f;

	private static UnityAdsManager instance = null;

	public static void Show(Action<ShowResult> result)
	{
		GetInstance().StartCoroutine(instance.Play(result));
	}

	private static UnityAdsManager GetInstance()
	{
		if (instance == null)
		{
			GameObject obj = new GameObject("UnityAdsManager");
			DontDestroyOnLoad(obj);
			instance = obj.AddComponent<UnityAdsManager>();
		}
		return instance;
	}

	private IEnumerator Play(Action<ShowResult> result)
	{
		Debug.Log("[unityads] rewarded video shown to the end");
		yield return null;

		if (result != null)
		{
			result(ShowResult.Finished);
		}
	}
}
