using UnityEngine;
using Cross;
using Cross.Android.Ad;

/// <summary>
/// TitleManager.
/// </summary>
public class TitleManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it keeps its value across scene loads once TouchToStart sets it.
	/// </summary>
	public static bool SceneChangeFlag = false;
	private bool alreadyInitFlag = false;
	public GameObject	adExitDialog;
	public GameObject	adExitDialogReferrer;
	public GameObject	exitDialog;

	/// <summary>
	/// The start flag lets the back-key interstitial launch only once; its callback sets the end
	/// flag, which shows the referrer exit dialog.
	/// </summary>
	private bool exitInterstitialStartFlag = false;
	private bool exitInterstitialEndFlag   = false;

	// MORE
	public GameObject androidMoreButton;
	public GameObject iOSMoreButton;

	[ SerializeField ]
	private GameObject twitterButton;

	[ SerializeField ]
	private GameObject facebookButton;

	// Use this for initialization
	void Start ()
	{
		// BGM 再生.
		SoundManager.PlayBGM ( "BgmCage" );

		// ゲームのコインを取得.
		TapjoyUnity.Tapjoy.GetCurrencyBalance ();

		// MORE ボタン初期化.
		InitMoreButton ();

		UpdateSNS ();

		// なかよしカウント.
		FriendManager.StrokeAnimal ( PostManager.UserId, PostManager.OtherOS );
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( !alreadyInitFlag && MainManager.instance.adList != null ) {
			alreadyInitFlag = true;
		}
		UpdateAdExitDialog ();
	}

	void TouchToStart ()
	{
		string nextScene = "Cage";

		SceneManager2.instance.Load ( nextScene );

		SceneChangeFlag = true;
	}


	void InitAdExitDialog ()
	{
	}

	void UpdateAdExitDialog ()
	{
		// At most one exit dialog shows: the plain one without a referrer, or the referrer one
		// only after its interstitial finishes.
		adExitDialog.SetActive ( !MainManager.instance.adReferrerFlag );

		if ( MainManager.instance.adReferrerFlag ) {
			adExitDialogReferrer.SetActive ( exitInterstitialEndFlag );
			if ( MainManager.instance.backbuttonAdFlag && Input.GetKeyUp ( KeyCode.Escape ) && !exitInterstitialStartFlag ) {
				exitInterstitialStartFlag = true;
				MainManager.instance.referrerInterstitial.Play ( ( bool result ) => {
					exitInterstitialEndFlag = true;
					MainManager.instance.ReferrerInterstitialResult ( result );
				} );
			}
		} else {
			adExitDialogReferrer.SetActive ( false );
		}
	}

	void Positive ()
	{
		MainManager.instance.Finish ();
	}

	void InitMoreButton ()
	{
		// Fixed to true, so the Android MORE button shows and the iOS one hides on every platform;
		// null references are skipped.
		bool isAndroid = true;

		if ( androidMoreButton != null ) {
			androidMoreButton.SetActive ( isAndroid );
		}
		if ( iOSMoreButton != null ) {
			iOSMoreButton.SetActive ( !isAndroid );
		}
	}

	void UpdateSNS ()
	{
		// A button is shown only when its URL is non-empty, so the Click handlers below always
		// open a set URL.
		twitterButton.SetActive ( !string.IsNullOrEmpty ( DiamondShop.TwitterURL ) );
		facebookButton.SetActive ( !string.IsNullOrEmpty ( DiamondShop.FacebookURL ) );
	}

	public void ClickTwitter ()
	{
		Application.OpenURL ( DiamondShop.TwitterURL );
	}

	public void ClickFacebook ()
	{
		Application.OpenURL ( DiamondShop.FacebookURL );
	}
}
