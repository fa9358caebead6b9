/*
 * Loads an asset of type T by name and hands it to a callback. When a Resources prefix is set, it
 * tries a local Resources load first. If that finds nothing, it asks AssetBundleLoaderManager for
 * a bundle from the cache or by download, and this object receives the IAssetBundleLoadEvent
 * callbacks. Success and failure both go through CommonResult, which clears IsLoading.
 */
using System;
using CF.AssetBundle;
using UnityEngine;

// AssetBundleで画像などのデータを取得する為のクラス
public class AssetResourcesLoader<T> : IAssetBundleLoadEvent where T : UnityEngine.Object
{
	//=================================
	// プロパティ
	//=================================



	public string Url{get; private set;}
	public string Name{get; private set;}
	public string ResourcesPath{get; private set;}
	public bool IsLoading{get; private set;}

	// 完了通知
	private Action<T> FinishAction;



	// コンストラクタ
	public AssetResourcesLoader(string url, string resourcesPath = "")
	{
		Url = url;
		ResourcesPath = resourcesPath;
	}
	

	
	// 読み込み開始
	public void Load(string name, Action<T> finishAction, int version = 1)
	{
		// While a bundle load is pending, further Load calls are dropped, and their finish actions
		// are never invoked.
		if(IsLoading == true)
		{
			return;
		}
		
		// 変数記録
		Name = name;
		FinishAction = finishAction;

		// Resourcesの指定がある時はそのファイルを探す
		T target = null;
		if(string.IsNullOrEmpty(ResourcesPath) == false)
		{
			// The path is the prefix joined directly to the name, so "Icons/" and "cat01" give
			// "Icons/cat01".
			target = Resources.Load(ResourcesPath + Name, typeof(T)) as T;
		}
		
		if(target != null)
		{
			// A Resources hit calls the finish action at once and never sets IsLoading.
			FinishAction.Invoke(target);
		}
		else
		{
			IsLoading = true;
			// Only the bundle URL uses the lower-cased name, so "Cat01" fetches Url + "cat01". The
			// asset inside the bundle is still loaded later by the original-case Name.
			AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(this, Url + Name.ToLower(), version);
		}
	}



	//=================================
	// 読み込み完了
	//=================================
	
	public void OnStart(AssetBundleLoader assetBundleLoader){}

	public void OnStop(AssetBundleLoader assetBundleLoader){}

	public void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time){}
	
	public void OnSuccess(AssetBundleLoader assetBundleLoader)
	{
		CommonResult(assetBundleLoader);
	}
	
	public void OnFailure(AssetBundleLoader assetBundleLoader, string error)
	{
		CommonResult(assetBundleLoader);
	}

	// 共通の失敗/成功時の処理
	private void CommonResult(AssetBundleLoader assetBundleLoader)
	{
		if(assetBundleLoader != null && assetBundleLoader.AssetBundle != null)
		{
			// If the loader or its bundle is null, as can happen on failure, the finish action is
			// not called at all.
			FinishAction.Invoke(assetBundleLoader.AssetBundle.LoadAsset<T>(Name));
		}
		// Cleared after either outcome, so the next Load call is accepted.
		IsLoading = false;
	}
	
	
}
