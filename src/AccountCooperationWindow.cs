/*
 * Runs a chain of NGUI message windows that links the player's data to an outside account, either
 * by a platform sign-in takeover id or by a CF account name and password. Button handlers show one
 * window at a time by setting openFlag, and server callbacks choose the next window or put a
 * result text in the information window. The isConnect flag is shared by every request path: it is
 * set before each asynchronous call and cleared in its callbacks. accountPhase, chosen in
 * ClickMethodItem, sends the shared confirm and change buttons either to takeover calls or to
 * password entry.
 */
using UnityEngine;
using CF;
using Takeover = JALNEDOR.Takeover;

/// <summary>
/// アカウント連携
/// </summary>
public class AccountCooperationWindow : MonoBehaviour
{

//--------------------------------------------------
// private property

    [SerializeField]
    private GameObject activeFalseObject;

    /// <summary>説明ウィンドウ</summary>
    [SerializeField]
    private MessageWindow descriptionWindow;
    /// <summary>方法を選択</summary>
    [SerializeField]
    private MessageWindow selectMethodWindow;
    /// <summary>確認ウィンドウ</summary>
    [SerializeField]
    private MessageWindow confirmationWindow;
    [SerializeField]
    private UILabel confirmationlabel;
    /// <summary>アカウントウィンドウ</summary>
    [SerializeField]
    private MessageWindow accountWindow;
    [SerializeField]
    private UILabel namelabel;
    [SerializeField]
    private UISprite favoriteSprite;
    /// <summary>情報</summary>
    [SerializeField]
    private MessageWindow informationWindow;
    [SerializeField]
    private UILabel informationlabel;

    /// <summary>
    /// True while a sign-in or server request is pending; handlers check it so a second click
    /// cannot start another request, and Close does nothing while it is set.
    /// </summary>
    private bool isConnect = false;

    /// <summary>
    /// Display names for the confirmation and result texts; only two exist, so any type other than
    /// GooglePlayGamesId is labelled with the Facebook name.
    /// </summary>
    private const string GoogleName = "Google Play";
    private const string FacebookName = "Facebook";

    [SerializeField]
    private GameObject methodItem1 = null;
    [SerializeField]
    private GameObject methodItem2 = null;

    [SerializeField]
    private GameObject closeButton = null;
    [SerializeField]
    private UILabel title = null;
    [SerializeField]
    private UISprite back = null;

    /// <summary>
    /// Set from the clicked item's parsed number in ClickMethodItem and read by later steps to
    /// choose the method name and the id type sent to the server.
    /// </summary>
    private Takeover.TakeoverType takeoverType = Takeover.TakeoverType.GooglePlayGamesId;

    /// <summary>どっちに使われるか</summary>
    public enum AccountPhase
    {
        Takeover,           // 引き継ぎID
        CFAccount,          // CFアカウント
    };

    /// <summary>
    /// Decides whether CheckUserAccount and ChangeAccount call the takeover server or open the
    /// password window.
    /// </summary>
    private AccountPhase accountPhase = AccountPhase.Takeover;

//--------------------------------------------------
// account
    
    private CF.Account account = new CF.Account();

    [SerializeField]
    private MessageWindow nameWindow;
    [SerializeField]
    private UIInput nameInput;
    [SerializeField]
    private MessageWindow passwordWindow;
    [SerializeField]
    private UIInput passwordInput;

    /// <summary>
    /// Kept between the name and password windows; StartSignUp and StartLogin do nothing while
    /// either one is empty.
    /// </summary>
    private string accountName = string.Empty;
    private string accountPassword = string.Empty;

    /// <summary>パスワードフェーズ</summary>
    public enum PasswordPhase
    {
        SignUp,             // アカウント作成
        Login,              // ログイン
    };

    /// <summary>
    /// Set by the GetAccount reply: SignUp when the name does not exist, Login when an existing
    /// account is shown; FinishInputPassword branches on it.
    /// </summary>
    private PasswordPhase passwordPhase = PasswordPhase.SignUp;

//--------------------------------------------------
// public property

    /// <summary>インスタンス</summary>
    public static AccountCooperationWindow Instance = null;

//==================================================
// MonoBehaviour method

    /// <summary>初期化</summary>
    void Start()
    {
        // The static reference stays null until this component's Start has run.
        Instance = this;

        // The window root starts hidden; Open shows it again.
        activeFalseObject.SetActive( false );
    }

//==================================================
// public method

    public void CloseFinish()
    {
        if( activeFalseObject != null )
        {
            activeFalseObject.SetActive( false );
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        if( activeFalseObject != null )
        {
            activeFalseObject.SetActive( true );
        }

        descriptionWindow.openFlag = true;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        // Ignored while a request is pending, so the windows stay up until its callback sets
        // isConnect back to false.
        if( isConnect )
        {
            return;
        }

        descriptionWindow.openFlag = false;
        selectMethodWindow.openFlag = false;
        confirmationWindow.openFlag = false;
        accountWindow.openFlag = false;
        informationWindow.openFlag = false;

        nameWindow.openFlag = false;
        passwordWindow.openFlag = false;
    }

    /// <summary>
    /// 方法を選択
    /// </summary>
    public void OpenSelectMethod()
    {
        descriptionWindow.openFlag = false;
        selectMethodWindow.openFlag = true;
    }

    /// <summary>
    /// 方法が選択された
    /// </summary>
    public void ClickMethodItem( string _method )
    {
        if( isConnect )
        {
            return;
        }

        // TryParse leaves 0 on a non-numeric string, so that case casts 0 to TakeoverType.
        int _methodId = 0;
        int.TryParse( _method, out _methodId );

        takeoverType = ( Takeover.TakeoverType )_methodId;

        JALNEDOR.Takeover.TakeoverPlatformBase takeoverPlatformBase = null;

        // FacebookはCFでやる
        if( takeoverType == Takeover.TakeoverType.FacebookUserId )
        {
            takeoverPlatformBase = JALNEDOR.Takeover.Takeover.Facebook;
        }
        else if( takeoverType == Takeover.TakeoverType.CFAccount )
        {
            // The CF account path needs no platform sign-in; it goes straight to the name window
            // and returns before isConnect is set.
            accountPhase = AccountPhase.CFAccount;
            OpenNameInput();

            return;
        }

        accountPhase = AccountPhase.Takeover;

        // Set before SignIn; ResultSignIn or Failure clears it.
        isConnect = true;

        try
        {
            // サインイン
            takeoverPlatformBase.SignIn( this.ResultSignIn );
        }
        catch
        {
            // An exception thrown during the SignIn call clears isConnect and shows the generic
            // failure text.
            Failure();
        }
    }

    /// <summary>
    /// サインイン結果
    /// </summary>
    private void ResultSignIn( string _id )
    {
        isConnect = false;

        // The id handed to the callback is replaced by the one read through GetUserId; an empty id
        // shows an information message instead of the confirmation.
        _id = GetUserId( takeoverType );

        if( !string.IsNullOrEmpty( _id ) )
        {
            OpenConfirmation();
        }
        else
        {
            OpenInformation( LocalizationCustom.Get( "828", LocalizationCustom.LocalizeType.Normal ) );
        }
    } 
    
    /// <summary>
    /// ユーザーIDを取得
    /// </summary>
    private string GetUserId( Takeover.TakeoverType takeoverType )
    {
        // The parameter is not read; the Facebook platform's UserId is returned for every type.
        return JALNEDOR.Takeover.Takeover.Facebook.UserId;
    }

    /// <summary>
    /// 確認表示
    /// </summary>
    public void OpenConfirmation()
    {
        selectMethodWindow.openFlag = false;
        confirmationWindow.openFlag = true;

        string _methodName = string.Empty;

        // Only GooglePlayGamesId shows the Google name; every other type shows the Facebook name.
        if( takeoverType == Takeover.TakeoverType.GooglePlayGamesId )
        {
            _methodName = GoogleName;
        }
        else
        {
            _methodName = FacebookName;
        }

        confirmationlabel.text = _methodName + "\n\n" + LocalizationCustom.Get( "829", LocalizationCustom.LocalizeType.Normal );
    }

    /// <summary>
    /// ユーザーアカウントを確認
    /// </summary>
    public void CheckUserAccount()
    {
        // In the CF account phase the confirm button leads to password entry instead of a server
        // lookup; passwordPhase was already set by GetAccount.
        if( accountPhase == AccountPhase.CFAccount )
        {
            OpenPasswordInput();
            return;
        }

        if( isConnect )
        {
            return;
        }

        isConnect = true;

        // Asks the server which device owns this takeover id; ResultGetUserFromTakeoverId handles
        // the reply and Failure any error.
        Takeover.Takeover.GetUserFromTakeoverId( takeoverType, GetUserId( takeoverType ), this.ResultGetUserFromTakeoverId, this.Failure );
    }

    /// <summary>
    /// アカウント結果
    /// </summary>
    private void ResultGetUserFromTakeoverId( Takeover.TakeoverJson takeoverJson )
    {
        isConnect = false;

        // アカウントがない
        if( string.IsNullOrEmpty( takeoverJson.deviceId ) )
        {
            // アカウント作成
            isConnect = true;
            // An empty deviceId means no device owns the id, so it is registered to this device at
            // once, with isConnect raised again for this second request.
            Takeover.Takeover.SetTakeoverId( Global.deviceId, takeoverType, GetUserId( takeoverType ), this.ResultSetTakeoverId, this.Failure );
        }
        // 自分
        else if( takeoverJson.deviceId == Global.deviceId )
        {
            // The id already belongs to this device, so only an information text is shown.
            OpenInformation( LocalizationCustom.Get( "826", LocalizationCustom.LocalizeType.Normal ) );
        }
        else
        {
            // Another device owns the id, so that account's name and icon are shown in the account
            // window.
            OpenAccount( takeoverJson.GetUserName(), takeoverJson.GetIconId() );
        }
    }

    /// <summary>
    /// セット結果
    /// </summary>
    private void ResultSetTakeoverId( CF.Json.JsonBase jsonBase )
    {
        isConnect = false;

        string _methodName = string.Empty;

        if( takeoverType == Takeover.TakeoverType.GooglePlayGamesId )
        {
            _methodName = GoogleName;
        }
        else
        {
            _methodName = FacebookName;
        }

        OpenInformation( _methodName + "\n\n" + LocalizationCustom.Get( "827", LocalizationCustom.LocalizeType.Normal ) );
    }

    /// <summary>
    /// 自分のアカウントを開く
    /// </summary>
    public void OpenAccount( string name, int iconId )
    {
        confirmationWindow.openFlag = false;
        accountWindow.openFlag = true;

        namelabel.text = name;
        CatManager.SetImageNGUI( favoriteSprite, iconId );
    }

    /// <summary>
    /// アカウントを入れ替え
    /// </summary>
    public void ChangeAccount()
    {
        if( accountPhase == AccountPhase.CFAccount )
        {
            OpenPasswordInput();
            return;
        }

        if( isConnect )
        {
            return;
        }

        isConnect = true;

        // On success ResultChangeGenerateId copies the returned name and icon into the save data
        // and forces a reload.
        Takeover.Takeover.ChangeGenerateId( Global.deviceId, takeoverType, GetUserId( takeoverType ), this.ResultChangeGenerateId, this.Failure );
    }

    /// <summary>
    /// 入れ替え結果
    /// </summary>
    private void ResultChangeGenerateId( Takeover.TakeoverJson takeoverJson )
    {
        isConnect = false;

        // Name and icon are written to the save data before the forced reload starts.
        SaveData.instance.data.userName = takeoverJson.userName;
        SaveData.instance.data.favoriteAnimalId = takeoverJson.iconId;

        MainManager.instance.LoadDataForcing();
    }

    /// <summary>
    /// 失敗原因
    /// </summary>
    private void Failure()
    {
        // Shared error handler for the sign-in and takeover calls; clearing isConnect lets the
        // buttons work again.
        isConnect = false;
        OpenInformation( LocalizationCustom.Get( "350", LocalizationCustom.LocalizeType.Normal ) );
    }

    /// <summary>
    /// 結果情報表示
    /// </summary>
    public void OpenInformation( string _text )
    {
        // The name and password windows are not in this list and keep their state.
        descriptionWindow.openFlag = false;
        selectMethodWindow.openFlag = false;
        confirmationWindow.openFlag = false;
        accountWindow.openFlag = false;
        informationWindow.openFlag = true;

        informationlabel.text = _text;
    }

//--------------------------------------------------
// public method account

    /// <summary>
    /// 名前入力を開く
    /// </summary>
    public void OpenNameInput()
    {
        selectMethodWindow.openFlag = false;
        descriptionWindow.openFlag = false;
        nameWindow.openFlag = true;

        // The placeholder label is reset and the field cleared each time the window opens.
        nameInput.label.text = LocalizationCustom.Get( "627", LocalizationCustom.LocalizeType.Normal ) + "123456789";
        nameInput.value = string.Empty;
    }

    /// <summary>
    /// アカウントを確認
    /// </summary>
    public void GetAccount()
    {
        // Ignored while a request is pending or the name field is empty.
        if( isConnect || string.IsNullOrEmpty( nameInput.value ) )
        {
            return;
        }

        accountName = nameInput.value;

        isConnect = true;
        // Three outcomes: the name does not exist (confirm, then sign up), login is true (the same
        // message as an id already owned by this device), or else the account is shown and the
        // password will be used to log in.
        account.GetAccount<AccountTakeoverJson>( Global.deviceId, accountName, ( AccountTakeoverJson accountTakeoverJson ) => 
        {
            isConnect = false;
            nameWindow.openFlag = false;

            if( !accountTakeoverJson.exists )
            {
                confirmationWindow.openFlag = true;

                string _methodName = LocalizationCustom.Get( "947", LocalizationCustom.LocalizeType.Normal );

                confirmationlabel.text = _methodName + "\n\n" + LocalizationCustom.Get( "829", LocalizationCustom.LocalizeType.Normal );

                passwordPhase = PasswordPhase.SignUp;
            }
            else if( accountTakeoverJson.login )
            {
                OpenInformation( LocalizationCustom.Get( "826", LocalizationCustom.LocalizeType.Normal ) );
            }
            else
            {
                OpenAccount( accountTakeoverJson.GetUserName(), accountTakeoverJson.GetIconId() );

                passwordPhase = PasswordPhase.Login;
            }
        }
        , () =>
        {
            // On failure only isConnect is cleared; the name window stays open and no message is
            // shown.
            isConnect = false;
        } );
    }

    /// <summary>
    /// アカウントジョン
    /// </summary>
    private class AccountTakeoverJson : AccountJson
    {
        /// <summary>
        /// Extra reply fields read on top of AccountJson; the getters below supply fallbacks when
        /// they are empty or out of range.
        /// </summary>
        public string userName;
        public int iconId;

        public AccountTakeoverJson()
        {

        }

        public string GetUserName()
        {
            // An empty name falls back to a placeholder picked by whether the button localization
            // is Japanese.
            if( string.IsNullOrEmpty( userName ) )
            {
                return LocalizationCustom.Japanese( LocalizationCustom.LocalizeType.Button ) ? "ななし" : "No Name";
            }

            return userName;
        }

        public int GetIconId()
        {
            int _iconId = iconId;

            // Zero or negative icon ids become 1, for example 0 gives 1 and 7 stays 7.
            if( _iconId <= 0 )
            {
                _iconId = 1;
            }

            return _iconId;
        }
        
    }

    /// <summary>
    /// パスワード入力を開く
    /// </summary>
    public void OpenPasswordInput()
    {
        confirmationWindow.openFlag = false;
        passwordWindow.openFlag = true;

        passwordInput.label.text = LocalizationCustom.Get( "627", LocalizationCustom.LocalizeType.Normal ) + "987654321";
        passwordInput.value = string.Empty;
    }

    /// <summary>
    /// パスワード入力終了
    /// </summary>
    public void FinishInputPassword()
    {
        // Empty input is ignored; otherwise the stored passwordPhase picks sign up or login.
        if( string.IsNullOrEmpty( passwordInput.value ) )
        {
            return;
        }

        accountPassword = passwordInput.value;

        if( passwordPhase == PasswordPhase.SignUp )
        {
            StartSignUp();
        }
        else if( passwordPhase == PasswordPhase.Login )
        {
            StartLogin();
        }
    }

    /// <summary>
    /// サインアップ開始
    /// </summary>
    private void StartSignUp()
    {
        // Also needs the name kept by GetAccount; without it sign up does nothing.
        if( isConnect || 
            string.IsNullOrEmpty( accountName ) || 
            string.IsNullOrEmpty( accountPassword ) )
        {
            return;
        }

        isConnect = true;
        account.SignUp<AccountTakeoverJson>( Global.deviceId, accountName, accountPassword, ( AccountTakeoverJson accountCopperationJson ) => 
            {
                isConnect = false;

                confirmationWindow.openFlag = false;
                passwordWindow.openFlag = false;

                // Success only shows a message; unlike login, the save data is left unchanged.
                OpenInformation( LocalizationCustom.Get( "827", LocalizationCustom.LocalizeType.Normal ) );
            }
            , () =>
            {
                isConnect = false;
            } );
    }

    /// <summary>
    /// ログイン開始
    /// </summary>
    private void StartLogin()
    {
        if( isConnect ||  
            string.IsNullOrEmpty( accountName ) || 
            string.IsNullOrEmpty( accountPassword ) )
        {
            return;
        }

        isConnect = true;
        account.Login<AccountTakeoverJson>( Global.deviceId, accountName, accountPassword, ( AccountTakeoverJson accountCopperationJson ) => 
            {
                isConnect = false;

                // Login copies the account's name and icon through the AccountTakeoverJson
                // fallbacks, then forces a data reload, like ResultChangeGenerateId.
                SaveData.instance.data.userName = accountCopperationJson.GetUserName();
                SaveData.instance.data.favoriteAnimalId = accountCopperationJson.GetIconId();
                MainManager.instance.LoadDataForcing();
            }
            , () =>
            {
                isConnect = false;
                // A login failure shows the generic failure text.
                OpenInformation( LocalizationCustom.Get( "350", LocalizationCustom.LocalizeType.Normal ) );
            } );
    }
}
