/*
 * Opens and closes a popup by tweening its vertical scale with iTween, hiding listed children
 * while it is collapsed or animating. Each tween's completion method, called by name on this
 * object, shows or hides those children, runs openFinish on open, sends the configured messages
 * and marks the tween finished. openFlag and tweenFinish together reject an Open while open or
 * animating and a Close while closed or animating.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Window : MonoBehaviour
{

	public float openCloseTime;

	//表示ON/OFF
	public List<GameObject> tweenInvisibleObjects;

	public List<SendGameObject> sendGameObjects;

	//開いたときに実行する内容
	public Action openFinish;

	//開いているか（trueで開いている、falseで閉じている）
	public bool openFlag = false;
	//ツイーン終わって無いときはtrue
	private bool tweenFinish = true;

	// Use this for initialization
	void Awake()
	{
		Init();
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// ウインドウの初期化
	/// </summary>
	public void Init()
	{
		// Awake runs Init, so a window left inactive becomes active but flattened to zero height.
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		/* スケールを小さくしておいて、見えないうちにOFF */
		transform.localScale = new Vector3(1, 0, 1);

		for (int i = 0; i < tweenInvisibleObjects.Count; i++) {
			tweenInvisibleObjects[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ウインドウを開く
	/// </summary>
	public void Open()
	{
		// A call made during either tween is dropped, not queued.
		if (openFlag || !tweenFinish) {
			return;
		}

		openFlag = true;
		tweenFinish = false;

		//ウインドウを大きくする
		transform.localScale = new Vector3(1, 0.00001f, 1);

		// If OpenTweenFinish is renamed and never runs, tweenFinish stays false and every later
		// Open and Close returns early.
		iTween.ScaleTo(gameObject, iTween.Hash("y", 1.0f, "time", openCloseTime, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "OpenTweenFinish", "oncompletetarget", gameObject));

	}

	/// <summary>
	/// ウインドウを開ける時の終了イベント
	/// </summary>
	void OpenTweenFinish()
	{
		for (int i = 0; i < tweenInvisibleObjects.Count; i++) {
			tweenInvisibleObjects[i].gameObject.SetActive(true);
		}

		if (openFinish != null) {
			openFinish();
		}

		// Entries with a null or empty method name are skipped; SendMessage reaches every
		// MonoBehaviour on that object.
		for (int i = 0; i < sendGameObjects.Count; i++) {
			if (!string.IsNullOrEmpty(sendGameObjects[i].openCompleteSendMethod)) {
				sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].openCompleteSendMethod);
			}
		}

		tweenFinish = true;
	}

	/// <summary>
	/// ウインドウを閉じる
	/// </summary>
	public void Close()
	{
		if (!openFlag || !tweenFinish) {
			return;
		}

		//フラグを管理
		openFlag = false;
		tweenFinish = false;

		//ウインドウを小さくする
		iTween.ScaleTo(gameObject, iTween.Hash("y", 0.00001f, "time", openCloseTime, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "CloseTweenFinish", "oncompletetarget", gameObject));

		// Children are hidden as soon as closing starts, and again when the tween ends.
		for (int i = 0; i < tweenInvisibleObjects.Count; i++) {
			tweenInvisibleObjects[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ウインドウを閉じる時の終了イベント
	/// </summary>
	void CloseTweenFinish()
	{
		for (int i = 0; i < tweenInvisibleObjects.Count; i++) {
			tweenInvisibleObjects[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < sendGameObjects.Count; i++) {
			if (!string.IsNullOrEmpty(sendGameObjects[i].closeCompleteSendMethod)) {
				sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].closeCompleteSendMethod);
			}
		}

		tweenFinish = true;
	}


	[Serializable]
	public class SendGameObject
	{

		public GameObject gameObject;
		public string openCompleteSendMethod = null;
		public string closeCompleteSendMethod = null;

	}

}
