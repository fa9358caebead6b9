/*
 * Turns a TextAsset loaded from Resources into a bilinear texture on this object's renderer. Every
 * frame it keeps the renderer's material queue one below a UI panel's starting queue. Start loads
 * assetName once when init is set.
 */
using UnityEngine;
using Cross;

//リソースから読み込みでやらないと、Streamからの読み込み途中でnullになるので
public class ResourcesBytesLoader : MonoBehaviour {
	public bool init;
	public string assetName;
	public Material material;
	public UIPanel uiPanel;		//ランキングで普通にやると2000になっちゃうので強制的に調整

	[SerializeField]
	private Renderer _renderer;

	void Start () {
		if (init) {
			init = false;
			Set(assetName);
		}
	}

	void Update(){
		UpdateQueue();
	}

	public void Set(string name){
		assetName = name;
		TextAsset ta = Resources.Load(name, typeof(TextAsset), true) as TextAsset;	//これをテクスチャにする
		if (ta != null) {
			Renderer renderer = gameObject.GetComponent<Renderer>();
			if (renderer != null) {
				//試験的、製作だと取れないのでビルド入れて確認してみたけど同じ
				if (renderer.sharedMaterial != null && renderer.sharedMaterial.mainTexture != null) {
					// The previous texture is destroyed before the replacement, so repeated Set
					// calls do not keep old textures alive.
					Destroy(renderer.sharedMaterial.mainTexture);
				}

				if (renderer.sharedMaterial == null) {
					// A copy of the given material is made only when the renderer has none, and
					// later calls reuse it.
					renderer.sharedMaterial = Instantiate(material) as Material;
				}
				renderer.sharedMaterial.mainTexture = ta.ToTexture2D(FilterMode.Bilinear);

				gameObject.SetActive(true);
			}
		} else {
			// A missing asset hides the object, while a missing renderer leaves everything
			// unchanged.
			gameObject.SetActive(false);
		}
	}

	void UpdateQueue(){
		//アウトじゃないとやりづらい
		if (_renderer == null) {
			_renderer = GetComponent<Renderer>();
		}

		if (_renderer == null || _renderer.material == null ||
			uiPanel == null || uiPanel.startingRenderQueue == 3000) {
			return;
		}

		// For example, a panel starting at 3100 puts this material at 3099.
		_renderer.material.renderQueue = uiPanel.startingRenderQueue - 1;
	}
}
