using UnityEngine;

using CF.AssetBundle;

/// <summary>
/// Loads one stamp prefab at a time, first from built-in resources and otherwise from an asset pack
/// under Url. The callback always gets a result, falling back to Stamp_1.
/// </summary>
public class StampLoader : IAssetBundleLoadEvent {

	public StampLoader(string url) {
		Url = url;
	}

	public string Url {
		get; private set;
	}
	
	public int StampId {
		get; private set;
	}

	private System.Action<GameObject> CallBack {
		get; set;
	}

	public bool IsLoading {
		get; private set;
	}

	private int pendingStampId;

	private System.Action<GameObject> pendingCallBack;

	public void Load(int stampId, System.Action<GameObject> callBack) {
		// A call without a callback is ignored; a call while a download is pending is kept
		// (replacing any earlier kept call) and run once the download finishes, in place of the
		// pending call's callback.
		if(callBack == null) {
			return;
		}

		if(IsLoading) {
			pendingStampId = stampId;
			pendingCallBack = callBack;
			return;
		}

		CallBack = callBack;

		StampId = stampId;

		GameObject stampObj = Resources.Load<GameObject>("Stamp/Stamp_" + stampId.ToString());

		if(stampObj != null) {
			// Built-in hit: the callback runs synchronously and IsLoading stays false.
			CallBack(stampObj);
		} else {
			IsLoading = true;
			AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(this, Url + "stamp_" + stampId.ToString(), 1);
		}
	}

	public void OnStart(AssetBundleLoader assetBundleLoader) {

	}
	
	public void OnStop(AssetBundleLoader assetBundleLoader) {

	}
	
	public void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time) {

	}

	public void OnSuccess(AssetBundleLoader assetBundleLoader) {
		CommonResult(assetBundleLoader);
	}

	/// <summary>
	/// Failure takes the same path as success so the caller still gets the default stamp.
	/// </summary>
	public void OnFailure(AssetBundleLoader assetBundleLoader, string error) {
		CommonResult(assetBundleLoader);
	}

	private void CommonResult(AssetBundleLoader assetBundleLoader) {
		GameObject stampObj = null;

		if(assetBundleLoader != null && assetBundleLoader.AssetBundle != null) {
			stampObj = assetBundleLoader.AssetBundle.LoadAsset<GameObject>("stamp_" + StampId);
		}

		if(stampObj == null) {
			stampObj = Resources.Load<GameObject>("Stamp/Stamp_1");
		}

		// IsLoading is cleared only after the callback, so a Load issued from inside the callback
		// is kept and run after it returns. A call kept during the download supersedes this one,
		// so only the newest caller is answered.
		if(pendingCallBack == null) {
			CallBack(stampObj);
		}

		IsLoading = false;

		if(pendingCallBack != null) {
			System.Action<GameObject> next = pendingCallBack;
			pendingCallBack = null;
			Load(pendingStampId, next);
		}
	}

}
