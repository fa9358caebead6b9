using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// メッセージウインドウ. Setting openFlag opens or closes it at once (the same as Open and Close);
/// the window object is scaled in and out with iTween, and when the tween ends the methods in
/// openFinishMethodList or closeFinishMethodList are called in order.
/// </summary>
public class MessageWindow : MonoBehaviour
{
	public enum TweenType
	{
		None,	// 即時
		Scale,	// 拡大・縮小
	}

	//表示本体
	public GameObject window;
	//背景フィルター（開いている間表示）
	public GameObject fillter;
	//タッチ防止フィルター（開閉アニメーション中表示）
	public GameObject endMyFillter;

	//本文
	public UILabel textMesh;
	//タイトル
	public UILabel titleLabel;

	public TweenType openTweenType = TweenType.Scale;
	public TweenType closeTweenType = TweenType.Scale;
	public float openTime = 0.2f;
	public float closeTime = 0.15f;

	//開き終わってから自動で閉じるまでの秒数（0以下は閉じない）
	public float autoCloseTime = 0f;

	//開いている間、画面のタッチを受け付けない
	public bool denieTouchFlag = true;
	//開いている間、カメラを止める
	public bool isStopCamera = true;

	//開き終わり・閉じ終わりに呼ぶメソッド
	public List<CallMethod> openFinishMethodList = new List<CallMethod>();
	public List<CallMethod> closeFinishMethodList = new List<CallMethod>();
	//呼んだ後にリストを空にする
	public bool finishMethodClearFlag = false;

	private bool _openFlag = false;
	private string _text = string.Empty;
	private Vector3 defaultScale = Vector3.one;
	private bool scaleRead = false;
	private float autoCloseTimer = -1f;

	/// <summary>
	/// 開閉. true opens and false closes the window; setting the state it is already in does
	/// nothing.
	/// </summary>
	public bool openFlag
	{
		get { return _openFlag; }
		set
		{
			if (value)
			{
				Open();
			}
			else
			{
				Close();
			}
		}
	}

	/// <summary>
	/// 本文の文字列 (the text of textMesh).
	/// </summary>
	public string text
	{
		get { return textMesh != null ? textMesh.text : _text; }
		set
		{
			_text = value;
			if (textMesh != null)
			{
				textMesh.text = value;
			}
		}
	}

	void Awake()
	{
		ReadScale();

		// A window starts closed unless it was opened before it woke.
		if (!_openFlag)
		{
			SetActive(window, false);
			SetActive(fillter, false);
			SetActive(endMyFillter, false);
		}
	}

	void Update()
	{
		if (autoCloseTimer < 0f)
		{
			return;
		}

		autoCloseTimer -= Time.deltaTime;
		if (autoCloseTimer < 0f)
		{
			Close();
		}
	}

	public void Open()
	{
		if (_openFlag)
		{
			return;
		}
		_openFlag = true;
		autoCloseTimer = -1f;

		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		ReadScale();

		GameObject target = GetWindow();
		SetActive(target, true);
		SetActive(fillter, true);

		if (openTweenType == TweenType.Scale && gameObject.activeInHierarchy)
		{
			SetActive(endMyFillter, true);
			target.transform.localScale = Vector3.zero;
			iTween.ScaleTo(target, iTween.Hash("scale", defaultScale, "time", openTime, "easetype", iTween.EaseType.easeOutBack,
				"oncomplete", "OpenTweenFinish", "oncompletetarget", gameObject));
		}
		else
		{
			target.transform.localScale = defaultScale;
			OpenTweenFinish();
		}
	}

	public void Close()
	{
		if (!_openFlag)
		{
			return;
		}
		_openFlag = false;
		autoCloseTimer = -1f;

		GameObject target = GetWindow();
		if (closeTweenType == TweenType.Scale && target.activeInHierarchy)
		{
			SetActive(endMyFillter, true);
			iTween.ScaleTo(target, iTween.Hash("scale", Vector3.zero, "time", closeTime, "easetype", iTween.EaseType.easeInBack,
				"oncomplete", "CloseTweenFinish", "oncompletetarget", gameObject));
		}
		else
		{
			CloseTweenFinish();
		}
	}

	/// <summary>
	/// 表示中か (the window object is shown in the scene).
	/// </summary>
	public bool GetWindowActiveInHierarchy()
	{
		return GetWindow().activeInHierarchy;
	}

	void OpenTweenFinish()
	{
		// A close that came during the tween has already taken over.
		if (!_openFlag)
		{
			return;
		}
		SetActive(endMyFillter, false);

		if (autoCloseTime > 0f)
		{
			autoCloseTimer = autoCloseTime;
		}

		CallFinishMethods(openFinishMethodList);
	}

	void CloseTweenFinish()
	{
		// An open that came during the tween has already taken over.
		if (_openFlag)
		{
			return;
		}

		GameObject target = GetWindow();
		target.transform.localScale = defaultScale;
		if (target != gameObject)
		{
			target.SetActive(false);
		}
		SetActive(fillter, false);
		SetActive(endMyFillter, false);

		CallFinishMethods(closeFinishMethodList);
	}

	private void CallFinishMethods(List<CallMethod> list)
	{
		if (list == null || list.Count == 0)
		{
			return;
		}

		// A copy, since a called method may change the list (clear it or add to it).
		List<CallMethod> methods = new List<CallMethod>(list);
		if (finishMethodClearFlag)
		{
			list.Clear();
		}
		for (int i = 0; i < methods.Count; i++)
		{
			if (methods[i] != null)
			{
				methods[i].Call();
			}
		}
	}

	private GameObject GetWindow()
	{
		return window != null ? window : gameObject;
	}

	private void ReadScale()
	{
		if (scaleRead)
		{
			return;
		}
		scaleRead = true;

		Vector3 scale = GetWindow().transform.localScale;
		defaultScale = scale == Vector3.zero ? Vector3.one : scale;
	}

	private static void SetActive(GameObject obj, bool active)
	{
		if (obj != null && obj.activeSelf != active)
		{
			obj.SetActive(active);
		}
	}
}
