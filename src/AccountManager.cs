/*
 * Runs an account takeover flow through a chain of windows: description, then name entry, then a
 * server lookup by device id and name, then a sign-up confirmation or an account preview, then
 * password entry. `passwordPhase` is set by the lookup result and decides whether the entered
 * password signs up or logs in. Until a lookup has succeeded it holds the enum default, `SignUp`.
 * `isConnect` blocks overlapping requests and is cleared in each success and failure callback. A
 * successful login writes the returned name and icon into SaveData and forces MainManager to
 * reload.
 */
using UnityEngine;

public class AccountManager : MonoBehaviour
{

	PasswordPhase passwordPhase;

	[SerializeField]
	MessageWindow descriptionWindow;

	[SerializeField]
	MessageWindow nameWindow;
	[SerializeField]
	UIInput nameInput;

	[SerializeField]
	MessageWindow confirmationWondow;

	[SerializeField]
	MessageWindow accountWindow;
	[SerializeField]
	UILabel namelabel;
	[SerializeField]
	UISprite favoriteSprite;

	[SerializeField]
	MessageWindow passwordWindow;
	[SerializeField]
	UIInput passwordInput;

	[SerializeField]
	MessageWindow informationWindow;
	[SerializeField]
	UILabel informationLabel;

	bool isConnect;
	string accountName = string.Empty;
	string accountPassword = string.Empty;

	CF.Account account = new CF.Account();

	/// <summary>
	/// Server reply type for all three calls; it adds a display name and icon to the base fields,
	/// whose `exists` and `login` flags choose the branch in SuccessGetAccount.
	/// </summary>
	class AccountTakeoverJson : CF.AccountJson
	{
		public string userName;
		public int iconId;

		public AccountTakeoverJson()
		{

		}

		/// <summary>
		/// A null or empty name falls back to a placeholder whose text depends on the localization
		/// language.
		/// </summary>
		public string GetUserName()
		{
			if (string.IsNullOrEmpty(userName))
			{
				return LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button) ? "ななし" : "No Name";
			}
			else
			{
				return userName;
			}
		}
		/// <summary>
		/// Clamps non-positive ids to 1, so 0 or -3 both return 1 and the sprite lookup always
		/// receives a positive id.
		/// </summary>
		public int GetIconId()
		{
			int i = iconId;
			if (i <= 0)
			{
				i = 1;
			}
			return i;
		}
	}

	public void Open()
	{
		descriptionWindow.openFlag = true;
	}
	public void OpenNameInput()
	{
		descriptionWindow.openFlag = false;
		nameWindow.openFlag = true;
		nameInput.label.text = "初期化";
	}


	/// <summary>
	/// Ignores the call while a request is pending or the name box is empty. The name is copied
	/// into `accountName` here, so the later sign-up or login uses this name even if the input
	/// changes afterwards.
	/// </summary>
	public void GetAccount()
	{
		if (isConnect || string.IsNullOrEmpty(nameInput.value))
		{
			return;
		}
		accountName = nameInput.value;
		isConnect = true;
		account.GetAccount<AccountTakeoverJson>(
			Global.deviceId, accountName,
			(accountTakeoverJson) =>
			{
				SuccessGetAccount(accountTakeoverJson);
			},
			() =>
			{
				// A failed lookup only releases the guard, so the name window stays open for
				// another try.
				isConnect = false;
			}
				);
	}
	void SuccessGetAccount(AccountTakeoverJson accountTakeoverJson)
	{
		isConnect = false;
		nameWindow.openFlag = false;
		// Unknown name leads to sign-up; a name already logged in on this device only shows a
		// notice; any other existing name is previewed for login.
		if (!accountTakeoverJson.exists)
		{
			//確認ウィンドウ
			confirmationWondow.openFlag = true;

			passwordPhase = PasswordPhase.SignUp;


		}
		else if (accountTakeoverJson.login)
		{
			//すでにログインもしてる.
			//ログインしなおすな
			//情報で教える.

			OpenInformation("今のアカウントだよ");
		}
		else
		{
			//名前ある.かつ他のデバイスのてこと.

			OpenAccount(accountTakeoverJson.GetUserName(), accountTakeoverJson.GetIconId());

			passwordPhase = PasswordPhase.Login;
		}

	}

	public void OpenPasswordInput()
	{
		confirmationWondow.openFlag = false;
		passwordWindow.openFlag = true;
		passwordInput.label.text = "初期化";
	}

	public void FinishInputPassword()
	{
		if (string.IsNullOrEmpty(passwordInput.value))
		{
			return;
		}
		accountPassword = passwordInput.value;
		// The phase chosen by the last lookup routes the same password box to either request.
		if (passwordPhase == PasswordPhase.SignUp)
		{
			StartSignUp();
		}
		else if (passwordPhase == PasswordPhase.Login)
		{
			StartLogin();
		}
	}


	/// <summary>
	/// アカウントの新規作成.
	/// 名前とかぶってもOKだ.
	/// </summary>
	void StartSignUp()
	{
		// Also returns when no lookup has stored a name yet.
		if (isConnect || string.IsNullOrEmpty(accountName) || string.IsNullOrEmpty(accountPassword))
		{
			return;
		}

		isConnect = true;

		account.SignUp<AccountTakeoverJson>(
			Global.deviceId, accountName, accountPassword,
			(accountTakeoverJson) =>
			{
				SuccessSignUp(accountTakeoverJson);
			},
			() =>
			{
				isConnect = false;
			});
	}

	void SuccessSignUp(AccountTakeoverJson accountTakeoverJson)
	{
		// The windows close only on success; a failed sign-up leaves the password window open.
		isConnect = false;
		confirmationWondow.openFlag = false;
		passwordWindow.openFlag = false;
		OpenInformation("登録したよぉぉぉおおおお");
	}

	void OpenInformation(string text)
	{
		informationWindow.openFlag = true;
		informationLabel.text = text;
	}
	void OpenAccount(string userName, int iconId)
	{
		//アカウントウィンドウ
		accountWindow.openFlag = true;
		namelabel.text = userName;
		CatManager.SetImageNGUI(favoriteSprite, iconId);
	}



	void StartLogin()
	{
		if (isConnect || string.IsNullOrEmpty(accountName) || string.IsNullOrEmpty(accountPassword))
		{
			return;
		}

		isConnect = true;

		account.Login<AccountTakeoverJson>(
			Global.deviceId, accountName, accountPassword,
			(accountTakeoverJson) =>
			{
				SuccessLogin(accountTakeoverJson);
			},
			() =>
			{
				// Unlike a failed sign-up, a failed login reports the failure to the user.
				isConnect = false;

				OpenInformation("失敗したった");

			});
	}

	/// <summary>
	/// Leaves the windows open and relies on the forced reload to apply the saved name and icon.
	/// </summary>
	void SuccessLogin(AccountTakeoverJson accountTakeoverJson)
	{
		isConnect = false;
		SaveData.instance.data.userName = accountTakeoverJson.GetUserName();
		SaveData.instance.data.favoriteAnimalId = accountTakeoverJson.GetIconId();

		MainManager.instance.LoadDataForcing();
	}

	public enum PasswordPhase
	{
		SignUp,
		Login,

	}

}
