/*
 * Shows a native ad in a popup: it builds a query-string ad request from device data, fetches an
 * XML ad description, fills labels, rating stars and textures, prepares a video, and opens the
 * window once enough assets have loaded. Start asks an external ad manager for a decision, and a
 * positive id leads to StartLoading, which runs the request coroutine and a separate timeout
 * coroutine. Deserialize turns the response into a NastModel, then starts image downloads and
 * video preparation. Each completion raises loadCount, which CheckOpen polls. isTimeOut is shared:
 * once Failed sets it, CheckOpen closes the loading window and late image callbacks are dropped.
 */
#pragma warning disable 219,414

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NativeAds;
using System;

/// <summary>
/// ネイティブ広告表示ウインドウクラス
/// </summary>
public class NativeAdsWindow : MonoBehaviour
{
	/// <summary>
	/// タイムアウト時間
	/// </summary>
	private const float TimeOut = 10;

	/// <summary>
	/// BaseURL
	/// </summary>
	private const string BaseURL = "https://a-usa.applovin.com/ad";

	/// <summary>
	/// SDKキー
	/// </summary>
	private const string SdkKey = "YOUR_APPLOVIN_SDK_KEY";

	/// <summary>
	/// Post type : sdk_key
	/// </summary>
	private const string PostSdkKey = "sdk_key";

	/// <summary>
	/// Post type : package_name
	/// </summary>
	private const string PostPackageName = "package_name";

	/// <summary>
	/// Post type : platform
	/// </summary>
	private const string PostPlatform = "platform";

	/// <summary>
	/// Post type : format
	/// </summary>
	private const string PostFormat = "format";

	/// <summary>
	/// Post type : size
	/// </summary>
	private const string PostSize = "size";

	/// <summary>
	/// Post type : idfa
	/// </summary>
	private const string PostIdfa = "idfa";

	/// <summary>
	/// Post type : model
	/// </summary>
	private const string PostModel = "model";

	/// <summary>
	/// Post type : brand
	/// </summary>
	private const string PostBrand = "brand";

	/// <summary>
	/// Post type : os
	/// </summary>
	private const string PostOS = "os";

	/// <summary>
	/// Post type : device_ip
	/// </summary>
	private const string PostDeviceIp = "device_ip";

	/// <summary>
	/// Post type : network
	/// </summary>
	private const string PostNetwork = "network";

	/// <summary>
	/// Post type : accept
	/// </summary>
	private const string PostAccept = "accept";

	/// <summary>
	/// プラットフォーム
	/// </summary>
	private const string Platform = "android";

	/// <summary>
	/// フォーマット
	/// </summary>
	private const string Format = "nast";

	/// <summary>
	/// サイズ
	/// </summary>
	private const string Size = "NATIVE";

#pragma warning restore 219

	/// <summary>
	/// ローディングウインドウ
	/// </summary>
	[SerializeField]
	private MessageWindow loadingWindow;

	/// <summary>
	/// タイムアウトフラグ
	/// </summary>
	private bool isTimeOut = false;

	/// <summary>
	/// 広告ウインドウ
	/// </summary>
	[SerializeField]
	private MessageWindow window;

	/// <summary>
	/// メインテクスチャ
	/// </summary>
	[SerializeField]
	private UITexture mainTex;

	/// <summary>
	/// メインレクスチャの幅
	/// </summary>
	private float mainTextureWidth = 0;

	/// <summary>
	/// アイコン
	/// </summary>
	[SerializeField]
	private UITexture iconTex;

	/// <summary>
	/// アイコンテクスチャの幅
	/// </summary>
	private float iconTextureWidth = 0;

	/// <summary>
	/// 読み込んだオブジェクトの数
	/// </summary>
	private int loadCount = 0;

	/// <summary>
	/// Holds the image whose type is "main" once it has downloaded; VideoReached puts it back on
	/// mainTex when playback ends.
	/// </summary>
	private Texture2D mainTexture2D = null;

	/// <summary>
	/// ビデオプレーヤー
	/// </summary>
	[SerializeField]
	private UnityEngine.Video.VideoPlayer videoPlayer = null;

	/// <summary>
	/// テクスチャ
	/// </summary>
	[SerializeField]
	private UnityEngine.RenderTexture videoTexture = null;

	/// <summary>
	/// ラベル：見出し
	/// </summary>
	[SerializeField]
	private UILabel headlineLabel;

	/// <summary>
	/// ラベル：本文
	/// </summary>
	[SerializeField]
	private UILabel mainLabel;

	/// <summary>
	/// ラベル：CTA テキストラベル
	/// </summary>
	[SerializeField]
	private UILabel ctaLabel;

	/// <summary>
	/// 星の表示
	/// </summary>
	[SerializeField]
	private UISprite[] rateSprites;

	/// <summary>
	/// ローカルに保存してあるモデル
	/// </summary>
	private NastModel nastModel = null;

	/// <summary>
	/// Loading is started only from the ad manager's callback, not directly from Start.
	/// </summary>
	private void Start()
	{
		Cross.Android.Ad.AdManager.Judge(Cross.AdSetting.ParadiseInterstitial,(id, status) =>
			{
				JudgeResultAndroid(id, status);
			});
	}

	/// <summary>
	/// 判定結果のAndroid側
	/// </summary>
	/// <param name="id"></param>
	/// <param name="status"></param>
	private void JudgeResultAndroid(int id, Cross.AdTable.Status status)
	{
		// An id of zero or below means no ad is shown, so nothing is requested and no window
		// opens.
		if (id <= 0) return;

		StartLoading();
	}

	/// <summary>
	/// ネイティブ広告表示の開始
	/// </summary>
	private void StartLoading()
	{
		// 読み込みに回るテクスチャの幅をセット
		mainTextureWidth = mainTex.width;
		// Both widths are captured before any download, so resizing later scales to the widths set
		// in the scene rather than to sizes changed by MakePixelPerfect.
		iconTextureWidth = iconTex.width;

		// OSの取得
		var os = SystemInfo.operatingSystem.Replace(" ", string.Empty).ToLower().Replace("iphoneos", string.Empty).Replace("androidos", string.Empty);
		// For example, an OS string like "Android OS 9 / API-28" becomes "androidos9/api-28" after
		// the spaces are removed and it is lowercased, then "9/api-28" once "androidos" is
		// stripped, and splitting on '/' gives "9".
		var osArray = os.Split('/');
		if (osArray != null && os.Length > 0) {
			os = osArray[0];
		}

		// Twelve key/value pairs follow BaseURL, and the placeholders run from {1} to {24}. Adding
		// a parameter means adding two placeholders and two arguments in the same order. Spaces
		// are removed from the device values, but nothing else is URL-encoded.
		var url = string.Format("{0}?{1}={2}&{3}={4}&{5}={6}&{7}={8}&{9}={10}&{11}={12}&{13}={14}&{15}={16}&{17}={18}&{19}={20}&{21}={22}",
			BaseURL,
			PostSdkKey, SdkKey,
			PostPackageName, Application.identifier,
			PostPlatform, Platform,
			PostFormat, Format,
			PostSize, Size,
			PostIdfa, this.idfa.Replace(" ", string.Empty),
			PostModel, this.model.Replace(" ", string.Empty),
			PostBrand, this.brand.Replace(" ", string.Empty),
			PostOS, os,
			PostNetwork, (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ? "wifi" : "mobile"),
			PostAccept,"video");
			// Parentheses, which can appear in device model strings, are removed from the whole
			// URL after it is built.
			url = url.Replace("(", string.Empty).Replace(")", string.Empty);
		
		// The SDK key is masked so the full request can be logged without it.
		Debug.Log("NativeAdsWindow URL:" + url.Replace(SdkKey, "***"));

		// 開始時にローディングを開く
		loadingWindow.openFlag = true;

		// Deserialize runs only after a response arrives without an error. HTTP errors and the
		// coroutine's own timeout go to Failed instead.
		base.StartCoroutine(this.UpdateConnection(url, this.Deserialize));

		// This timer runs apart from the request, and it calls Failed after TimeOut seconds
		// whether or not loading has finished by then.
		base.StartCoroutine(this.CheckTimeOut());
	}

#pragma warning disable 219

	private IEnumerator CheckTimeOut()
	{
		yield return new WaitForSeconds(TimeOut);
		Failed();
	}

#pragma warning restore 219

	/// <summary>
	/// Sets the shared flag that CheckOpen and the image callbacks check, and hides the loading
	/// window. It stops no coroutine itself.
	/// </summary>
	private void Failed()
	{
		isTimeOut = true;
		loadingWindow.openFlag = false;
	}

	/// <summary>
	/// HTTP変信コルーチンメソッド
	/// </summary>
	/// <param name="url"></param>
	/// <param name="success"></param>
	/// <param name="parameter"></param>
	/// <returns></returns>
	private IEnumerator UpdateConnection(string url, Action<WWW> success, params object[] parameter)
	{
		// When no parameters are passed, which is how every call in this class makes it, the
		// request is a plain GET. Otherwise the parameters are sent as a POST form.
		WWWForm form = null;
		Dictionary<string, string> post = null;
		if (parameter == null || parameter.Length <= 0) {
			form = null;
		}
		else {
			//受け付けたデータをWWWForm形式に変換
			this.DictionaryToWWWForm(out form, out post, parameter);
		}

		// WWWの作成
		var www = form == null ? new WWW(url) : new WWW(url, form);

		// Elapsed wall-clock time is measured from here, so each request has its own TimeOut limit
		// in addition to CheckTimeOut.
		var startTime = System.DateTime.Now;

		//WWWのレスポンスが完了しているかを確認しつつ、完了していない場合は
		//次のフレームをまって、再度確認する。
		try {
			while (true) {
				// The loop polls once per frame. Completion is checked before the timeout, so a
				// response that arrives on the deadline frame is still used.
				if (www.isDone) {
					//エラーが返された場合は例外終了
					if (!string.IsNullOrEmpty(www.error)) {
						Debug.LogError("NativeAdsWindow Error:" + www.error);
						Failed();
						yield break;
					}
					else {
						if (success != null) {
							success.Invoke(www);
						}
						yield break;
					}
				}
				else {
					//指定秒数以上経過したらタイムアウト処理を実行
					if ((System.DateTime.Now - startTime).TotalSeconds >= TimeOut) {
						Debug.LogError("NativeAdsWindow タイムアウト:" + url);
						Failed();
						yield break;
					}
				}
				//1フレーム待機する
				yield return null;
			}
		}
		finally {
		}
	}

	/// <summary>
	///  Dictionary型のデータをWWWForm型に変換する
	/// </summary>
	/// <param name="form"></param>
	/// <param name="paramater"></param>
	private bool DictionaryToWWWForm(out WWWForm form, out Dictionary<string, string> post, params object[] paramater)
	{
		// Parameters are read as alternating key and value entries, such as ("a", 1, "b", "x"),
		// which becomes a=1 and b=x. A pair whose value is null is skipped, and an odd count is
		// rejected with false.
		form = null;
		post = null;
		if (paramater == null || paramater.Length <= 0) {
			Debug.LogError("formが設定されていません。");
			return false;
		}
		else {
			if ((paramater.Length % 2) == 0) {
				var n = 0;

				//変換データを生成
				form = new WWWForm();

				post = new Dictionary<string, string>();

				//keyとobjectを対応させて連想配列に格納する
				while (n < paramater.Length - 1) {
					if (paramater[n + 1] != null) {
						if (paramater[n + 1] is System.Array) {
							// An array value adds one field per element under the same key. Nested
							// arrays are flattened by recursion.
							this.SetFromArray(ref form, ref post, paramater[n].ToString(), paramater[n + 1] as System.Array);
						}
						else {
							//objectが空でない場合
							if (paramater[n + 1] == null) {
								form.AddField(paramater[n].ToString(), (string)null);
								post.Add(paramater[n].ToString(), (string)null);
							}
							else {
								form.AddField(paramater[n].ToString(), paramater[n + 1].ToString());
								post.Add(paramater[n].ToString(), paramater[n + 1].ToString());
							}
						}
					}

					n = n + 2;
				}

				//変換が成功したことを伝えるためにTrueを返却
				return true;
			}
			else {
				Debug.LogError("Postするkeyとobjectの数が一致していません");

				// 変換したWWWFormをnullにしてFalseを返却する
				form = null;
				return false;
			}
		}
	}

	/// <summary>
	/// 配列をWWWFormに追加
	/// </summary>
	/// <param name="form"></param>
	/// <param name="post"></param>
	/// <param name="fieldName"></param>
	/// <param name="array"></param>
	private void SetFromArray(ref WWWForm form, ref Dictionary<string, string> post, string fieldName, System.Array array)
	{
		if (array == null) return;

		// Null elements are sent as empty strings, so the field still appears in the form.
		foreach (var item in array) {
			if (item == null) {
				form.AddField(fieldName, string.Empty);
				post.Add(fieldName, string.Empty);
			}
			else {
				if (item is System.Array) {
					this.SetFromArray(ref form, ref post, fieldName, item as System.Array);
				}
				else {
					form.AddField(fieldName, item.ToString());
					post.Add(fieldName, item.ToString());
				}
			}
		}
	}

	/// <summary>
	/// 逆シリアライズ
	/// </summary>
	/// <param name="www"></param>
	private void Deserialize(WWW www)
	{
		// CheckOpen is started before parsing, so that if parsing fails and Failed is called, it
		// still sees isTimeOut and closes the loading window.
		StartCoroutine(CheckOpen());

		// カウント
		loadCount = 0;

		// Convert returns null on any deserialization exception, which is treated as a failed
		// load.
		this.nastModel = NastConverter.Convert(www.text);
		if (this.nastModel == null) {
			this.Failed();
			return;
		}

		// テキスト
		if (this.nastModel.Ad.Assets.Texts != null) {
			for (int n = 0, max = this.nastModel.Ad.Assets.Texts.Count; n < max; n++) {
				switch (this.nastModel.Ad.Assets.Texts[n].type) {
					case "headline":
						headlineLabel.text = this.nastModel.Ad.Assets.Texts[n].data;
						break;

					case "main":
						mainLabel.text = this.nastModel.Ad.Assets.Texts[n].data;
						break;

					case "cta":
						ctaLabel.text = this.nastModel.Ad.Assets.Texts[n].data;
						break;

					case "rating":
						var rate = 0f;
						if (!float.TryParse(this.nastModel.Ad.Assets.Texts[n].data, out rate)) {
							break;
						}

						// Each star gets the rating minus its index. For a rating of 3.5 and five
						// stars, the values are 3.5, 2.5, 1.5, 0.5 and -0.5, so the fraction lands
						// on the fourth star.
						for(int r = 0, rmax = rateSprites.Length; r <rmax; r++) {
							rateSprites[r].fillAmount = rate;
							rate--;
						}
						break;
				}

			}
		}

		// 画像
		if (this.nastModel.Ad.Assets.Images != null) {
			// The variables tex, texWidth and type are declared inside the loop, so each download
			// callback keeps the values for its own image.
			for (int n = 0, max = this.nastModel.Ad.Assets.Images.Count; n < max; n++) {
				var texWidth = 0f;
				UITexture tex = null;
				var type = string.Empty;
				// Only "icon" gets a target texture here. Other types, such as "main", still
				// download and add to loadCount but are not resized.
				switch (this.nastModel.Ad.Assets.Images[n].type) {
					case "icon":
						tex = this.iconTex;
						texWidth = this.iconTextureWidth;
						break;
				}
				type = this.nastModel.Ad.Assets.Images[n].type;
				base.StartCoroutine(this.UpdateConnection(this.nastModel.Ad.Assets.Images[n].data, (a) =>
				{
					// A download that finishes after the timeout is ignored and does not add to
					// loadCount.
					if (isTimeOut) return;

					if (type == "main") {
						mainTexture2D = a.texture;
						
					}
							
					if (tex != null) {

						tex.mainTexture = a.texture;
								
						tex.MakePixelPerfect();

						// The longer side is scaled to the captured width and the aspect ratio is
						// kept. With a width of 100, a 200x100 image becomes 100x50, and a 100x200
						// image becomes 50x100.
						if (tex.width > tex.height) {
							var height = (texWidth * tex.height) / tex.width;
							tex.SetDimensions((int)texWidth, (int)height);
						}
						else {
							var width = (texWidth * tex.width) / tex.height;
							tex.SetDimensions((int)(width), (int)texWidth);
						}

					}
					loadCount++;

				}));
			}
		}

		// ビデオ
		videoPlayer.url = this.nastModel.Ad.Assets.Video.data;
		// Finishing video preparation counts as one loaded item toward the three that CheckOpen
		// waits for.
		videoPlayer.prepareCompleted += (x) => PrepareComplete(x);
		// Reaching the end of the video restores the volume, switches back to the still image and
		// sends the completion tracker.
		videoPlayer.loopPointReached += (x) => VideoReached(x);
		videoPlayer.Prepare();

	}

	//　カウントを増やすだけ
	private void PrepareComplete(UnityEngine.Video.VideoPlayer source)
	{
		loadCount++;
	}

    private void VideoReached (UnityEngine.Video.VideoPlayer source)
    {
      	//　再生音量を元に戻す
		SoundManager.SetNormalVolumeSound();

		// 動画が終わったら静止画に戻す
		mainTex.mainTexture = mainTexture2D;
        //　再生終了のCallback
		var url = GetTrackerUrl("completion");
		if (!string.IsNullOrEmpty(url))
        {
            base.StartCoroutine(UpdateConnection(url, (a) =>
            {
                Debug.Log("NativeAdsWindow send completion");
            }));
        }
    }

	/// <summary>
	/// Waits for three loaded items, for example two images plus the prepared video. If fewer
	/// arrive, the loop keeps polling until isTimeOut is set.
	/// </summary>
	private IEnumerator CheckOpen()
	{
		while (loadCount < 3) {

			// もしもタイムアウトするとローレングを閉じる
			if (isTimeOut) {
				loadingWindow.openFlag = false;
				yield break;
			}
			yield return null;
		}

		// 音量を下げてウィンドウを表示する
		SoundManager.SetSoundVolumeRate(0.1f);

		loadingWindow.openFlag = false;
		// The render texture is attached only when the ad is shown, so playback starts together
		// with the window.
		videoPlayer.targetTexture = videoTexture;
		videoPlayer.Play();

		window.openFlag = true;

		// The impression tracker is sent once, right after the window is opened.
		var tracker = GetTrackerUrl("impression");
		if (!string.IsNullOrEmpty(tracker))
		{
			base.StartCoroutine(UpdateConnection(tracker, (a) =>
			{
				Debug.Log("NativeAdsWindow send impression");
			}));
		}

	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{

		// 音量を元に戻す
		SoundManager.SetNormalVolumeSound();
		// Close restores normal volume and stops the video before hiding the window, so no audio
		// keeps playing once it is closed.
		videoPlayer.Stop();
		window.openFlag = false;
	}

	/// <summary>
	/// トラッカーURLの取得
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	private string GetTrackerUrl(string type)
	{
		// Returns the data of the first tracker whose type matches. It returns null when no model
		// has loaded or no tracker matches, and callers then send nothing.
		if (this.nastModel != null && this.nastModel.Ad.Trackers.Trackers != null) {
			for (int n = 0, max = this.nastModel.Ad.Trackers.Trackers.Count; n < max; n++) {
				if (this.nastModel.Ad.Trackers.Trackers[n].type == type) {
					return this.nastModel.Ad.Trackers.Trackers[n].data;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 「詳しく見る」ボタンを押した
	/// </summary>
	public void ClickCtaButton()
	{
        // The button does nothing until an ad with an action has been parsed.
        if (nastModel == null || nastModel.Ad.Actions.Action == null) return;

        Application.OpenURL(nastModel.Ad.Actions.Action.data);
	}

	/// <summary>
	/// ID定義(IDFA)
	/// </summary>
	private string idfa
	{
		get
		{
			// The advertising id comes from the platform layer, and spaces are removed from it
			// before it goes into the URL.
			return Cross.Android.UserData.AdvertisingId;
		}
	}

	/// <summary>
	/// モデル名
	/// </summary>
	private string model
	{
		get
		{
			return SystemInfo.deviceModel;
		}
	}

	/// <summary>
	/// ブランド名
	/// 今回は端末名の同じ文字の最初のサーチ結果
	/// デバイス名が「iPhone 8」⇒「iPhone」
	/// </summary>
	private string brand
	{
		get
		{
			// Takes the first space-separated word of the device model, so "Pixel 4a" gives
			// "Pixel".
			var names = SystemInfo.deviceModel.Split(' ');
			if (names == null || names.Length == 0) {
				return string.Empty;
			}
			return names[0];
		}
	}
}

namespace NativeAds
{
	/// <summary>
	/// 逆シリアル化
	/// </summary>
	public static class NastConverter
	{
		/// <summary>
		/// XML形式の文字列を逆シリアル化
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		public static NastModel Convert(string xml)
		{
			// Any exception, including one from malformed XML, is logged and turned into a null
			// result, so callers must check for null.
			NastModel model = null;
			try {
				var reader = new System.IO.StringReader(xml);
				var serializer = new System.Xml.Serialization.XmlSerializer(typeof(NastModel));
				model = serializer.Deserialize(reader) as NastModel;
			}
			catch (System.Exception e) {
				Debug.LogError("NativeAdsWindow デシリアライズ失敗" + e.Message);
			}
			return model;
		}
	}

	/// <summary>
	/// The root element must be named NAST. The Ad property maps its Ad child element.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("NAST")]
	public class NastModel
	{
		[System.Xml.Serialization.XmlElement("Ad")]
		public AdModel Ad
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Mediaクラス
	/// </summary>
	[Serializable]
	public class AdModel
	{
		[System.Xml.Serialization.XmlElement("Assets")]
		public AssetsModel Assets
		{
			get;
			set;
		}

		/// <summary>
		/// 解析データ
		/// </summary>
		[System.Xml.Serialization.XmlElement("Actions")]
		public ActionsModel Actions
		{
			get;
			set;
		}

		/// <summary>
		/// 解析データ
		/// </summary>
		[System.Xml.Serialization.XmlElement("Trackers")]
		public TrackersModel Trackers
		{
			get;
			set;
		}

	}

	/// <summary>
	/// Repeated Image and Text elements are gathered into lists, and a single Video element maps to
	/// one object. A list that has no matching elements is the case Deserialize checks for with its
	/// null tests.
	/// </summary>
	[Serializable]
	public class AssetsModel
	{
		/// <summary>
		/// 解析データ
		/// </summary>
		[System.Xml.Serialization.XmlElement("Image")]
		public System.Collections.Generic.List<ImageModel> Images
		{
			get;
			set;
		}

		/// <summary>
		/// 解析データ
		/// </summary>
		[System.Xml.Serialization.XmlElement("Video")]
		public VideoModel Video
		{
			get;
			set;
		}

		/// <summary>
		/// 解析データ
		/// </summary>
		[System.Xml.Serialization.XmlElement("Text")]
		public System.Collections.Generic.List<TextModel> Texts
		{
			get;
			set;
		}
	}

	/// <summary>
	/// The element's text content is the image URL that the window downloads. The type attribute
	/// decides which texture slot the image fills.
	/// </summary>
	[Serializable]
	public class ImageModel
	{
		/// <summary>
		/// ID
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("id")]
		public int id
		{
			get;
			set;
		}

		/// <summary>
		/// 種類
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("type")]
		public string type
		{
			get;
			set;
		}

		/// <summary>
		/// 横幅
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("width")]
		public int width
		{
			get;
			set;
		}

		/// <summary>
		/// 縦幅
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("height")]
		public int height
		{
			get;
			set;
		}

		/// <summary>
		/// 解析データ
		/// </summary>
		[System.Xml.Serialization.XmlText]
		public string data
		{
			get;
			set;
		}
	}

	/// <summary>
	/// The text content is the URL given to the video player.
	/// </summary>
	[Serializable]
	public class VideoModel
	{
		/// <summary>
		/// ID
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("id")]
		public int id
		{
			get;
			set;
		}

		/// <summary>
		/// 種類
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("type")]
		public string type
		{
			get;
			set;
		}

		/// <summary>
		/// 横幅
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("width")]
		public int width
		{
			get;
			set;
		}

		/// <summary>
		/// 縦幅
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("height")]
		public int height
		{
			get;
			set;
		}

		/// <summary>
		/// 解析データ
		/// </summary>
		[System.Xml.Serialization.XmlText]
		public string data
		{
			get;
			set;
		}
	}

	/// <summary>
	/// The type attribute is matched against "headline", "main", "cta" and "rating". Texts of any
	/// other type are ignored.
	/// </summary>
	[Serializable]
	public class TextModel
	{
		/// <summary>
		/// ID
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("id")]
		public int id
		{
			get;
			set;
		}

		/// <summary>
		/// 種類
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("type")]
		public string type
		{
			get;
			set;
		}

		/// <summary>
		/// 解析データ
		/// </summary>
		[System.Xml.Serialization.XmlText]
		public string data
		{
			get;
			set;
		}
    }

    /// <summary>
    /// Holds at most one Action element, which the CTA button opens.
    /// </summary>
    [Serializable]
    public class ActionsModel
    {
        /// <summary>
		/// 解析データ
		/// </summary>
        [System.Xml.Serialization.XmlElement("Action")]
        public ActionModel Action
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The text content is the URL passed to Application.OpenURL when the CTA button is pressed.
    /// </summary>
    [Serializable]
    public class ActionModel
    {
        /// <summary>
        /// ID
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("id")]
        public int id
        {
            get;
            set;
        }

        /// <summary>
        /// 種類
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("type")]
        public string type
        {
            get;
            set;
        }

        /// <summary>
        /// 解析データ
        /// </summary>
        [System.Xml.Serialization.XmlText]
        public string data
        {
            get;
            set;
        }
    }
}
