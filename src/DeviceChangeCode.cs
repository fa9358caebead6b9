/*
 * Drives device transfer: it issues a transfer code for this player and redeems a code pair on
 * another device. Issuing saves user status through MainManager first and asks Service for a code
 * only after the save succeeds; the reply fills the code window or the error window. Redeeming
 * sends both typed codes with the device id and forces a data reload on success. The load and
 * execute flags block a second request of each kind until its callbacks clear them.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;
using System.Collections.Generic;

public class DeviceChangeCode : MonoBehaviour
{

	public UIInput uiInputChangeCode;
	public UIInput uiInputInvitationCode;

	public MessageWindow changeWindow;
	public MessageWindow codeWindow;
	public MessageWindow errorWindow;

	public UILabel changeCodeLabel;
	public UILabel invitationCodeLabel;
	public UILabel expirationDateLabel;
	public UILabel errorLabel;

	public List<UILabel> changeDesLabelList;
	public List<UILabel> invitaionDesLabelList;
	public UILabel exampleChangeLabel;
	public UILabel exampleInvitationLabel;
	public UILabel expirationDateDesLabel;

	/// <summary>
	/// 連続通信防止(多重通信防止)
	/// </summary>
	private bool load = false;
	/// <summary>
	/// Set while a redeem request is in flight; both the success and failure callbacks clear it.
	/// </summary>
	private bool execute = false;

	
	/// <summary>
	/// Fills the localized description and example labels; it runs before the save and before the
	/// change window opens.
	/// </summary>
	private void Init()
	{
		expirationDateDesLabel.text = LocalizationCustom.Get("454");
		for (int i = 0, loopCount = changeDesLabelList.Count; i < loopCount; ++i) {
			changeDesLabelList[i].text = LocalizationCustom.Get("455");
		}
		for (int i = 0, loopCount = invitaionDesLabelList.Count; i < loopCount; ++i) {
			invitaionDesLabelList[i].text = LocalizationCustom.Get("456");
		}
		exampleChangeLabel.text = LocalizationCustom.Get("627") + "123456789";
		exampleInvitationLabel.text = LocalizationCustom.Get("627") + "987654321";
	}

	private void OpenChangeWindow()
	{
		Init();
		changeWindow.Open();
	}
	private void OpenCodeWindow()
	{
		codeWindow.Open();
	}

	/// <summary>
	/// 引き継ぎコード発行通信
	/// ボタンから実行
	/// </summary>
#region 引き継ぎコード発行通信

	public void DeviceLoadChangeCode()
	{
		//多重通信防止
		if (load) {
			return;
		}
		// Cleared again when the save fails or the code request finishes.
		load = true;

		Init();

		//まずセーブしてから通信開始
		MainManager.instance.SaveUserStatus(
			SaveUserStatusSuccess,
			SaveUserStatusFailure
		);

	}

	private void SaveUserStatusSuccess(JsonOperation jo)
	{
		MainManager.instance.SaveUserStatusFinish(jo);

		// Runs only after a successful save; load stays true until the code callbacks finish.
		Service.DeviceLoadChangeCode(DeviceLoadChangeCodeSuccess, DeviceLoadChangeCodeFailure, null, Global.deviceId);
	}

	private void SaveUserStatusFailure(JsonOperation jo)
	{
		MainManager.instance.SaveUserStatusFailure(jo);

		Debug.Log("セーブ失敗");
		// Clearing load here lets the button retry, since no code request was sent.
		load = false;
	}

	/// <summary>
	/// コードLoad成功
	/// </summary>
	/// <param name="jo"></param>
	private void DeviceLoadChangeCodeSuccess(JsonOperation jo)
	{
		ChangeCode changeCode = jo.GetJson<ChangeCode>();

		// A null parse or an empty code or expiration goes to the failure path, which shows
		// message 457 in the error window.
		if (changeCode != null
			&& !string.IsNullOrEmpty(changeCode.newDeviceChangeCode)
			&& !string.IsNullOrEmpty(changeCode.expirationDatetime)
		) {
			Debug.Log("引き継ぎコード取得成功 = ");
			Debug.Log("有効期限 = " + changeCode.expirationDatetime);
			

			changeCodeLabel.text = changeCode.newDeviceChangeCode;
			// The invitation code shown is the registered id from the local save data, not a
			// server value.
			invitationCodeLabel.text = SaveData.instance.data.resisteredId;
			expirationDateLabel.text = changeCode.expirationDatetime;
			codeWindow.Open();

		} else {
			//失敗にまわし
			DeviceLoadChangeCodeFailure(jo);
		}
		load = false;
	}

	/// <summary>
	/// コードLoad失敗
	/// </summary>
	/// <param name="jo"></param>
	private void DeviceLoadChangeCodeFailure(JsonOperation jo)
	{
		Debug.Log("引き継ぎコード取得失敗");
		errorLabel.text = LocalizationCustom.Get("457");
		errorWindow.Open();
		load = false;
	}

#endregion


	/// <summary>
	/// 引き継ぎ通信
	/// ボタンから実行
	/// </summary>
#region 引き継ぎ実行

	public void DeviceExecuteDeviceChange()
	{
		//多重通信防止
		if (execute) {
			return;
		}

		// Blank or missing input returns before execute is set, so no request is sent and nothing
		// is shown.
		if (uiInputInvitationCode == null || string.IsNullOrEmpty(uiInputInvitationCode.text)
			|| uiInputChangeCode == null || string.IsNullOrEmpty(uiInputChangeCode.text)
		) {
			return;
		}
		execute = true;

		Service.DeviceExecuteDeviceChange(DeviceExecuteDeviceChangeSuccess, DeviceExecuteDeviceChangeFailure,
			null, Global.deviceId, 
			uiInputInvitationCode.text, uiInputChangeCode.text);
	}

	private void DeviceExecuteDeviceChangeSuccess(JsonOperation jo)
	{
		IsComplete isComplete = jo.GetJson<IsComplete>();

		// Success needs isComplete true and errorCode zero or below; isComplete true with
		// errorCode 2 still fails.
		if (isComplete != null && isComplete.isComplete && isComplete.errorCode <= 0 ) {
			Debug.Log("き引継ぎ成功");

			//引き継ぎ成功

			MainManager.instance.LoadDataForcing();
		} else {
			Debug.Log("引き継ぎ失敗");
			// 失敗した時の表示切り分け
			switch (isComplete != null ? isComplete.errorCode : 0) {
				case 2:	// 発行端末コードの入力エラー
					errorLabel.text = LocalizationCustom.Get("458");
					break;
				default:						// 上記以外対策不要
					errorLabel.text = LocalizationCustom.Get("459");
					break;
			}
			errorWindow.Open();
		}
		execute = false;
	}

	/// <summary>
	/// Transport failures only log and clear execute; no error window opens.
	/// </summary>
	private void DeviceExecuteDeviceChangeFailure(JsonOperation jo)
	{
		Debug.Log("引き継ぎ失敗");
		execute = false;
	}

#endregion


	public class ChangeCode
	{

		//プレイヤーの引き継ぎコードをSaveする
		public string  newDeviceChangeCode;
		//プレイヤーのセーブデータ有効期限
		public string  expirationDatetime;

		public bool eof = false;//jsonのデータの終端に無ければpublicにする事

	}

	public class IsComplete
	{

		//成功かどうか
		public bool isComplete;
		//エラー
		public int errorCode;

		public bool eof = false;//jsonのデータの終端に無ければpublicにする事

	}

}
