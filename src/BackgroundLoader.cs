/*
 * Loads a background image from a Resources text asset named by bgName followed by bgNo and
 * decodes it into a texture on a fresh copy of the template material. If no asset is found, the
 * object is hidden. Start calls Set once, only when init is true.
 */
using UnityEngine;

public class BackgroundLoader : MonoBehaviour
{
	public bool init;
	public int bgNo = 0;
	public string bgName;

	public Material material;
	public TextAsset bytes;

	void Start() {
		if (init) {
			init = false;
			Set();
		}
	}

	public void Set()
	{
		if (bytes != null) {
			Resources.UnloadAsset(bytes);
			// Before loading again, the previous asset is unloaded and the texture decoded from it
			// is destroyed.
			DestroyImmediate (this.gameObject.GetComponent<Renderer> ().sharedMaterial.mainTexture);
		}

		// For example, bgName "bg" with bgNo 3 loads the resource "bg3".
		bytes = Resources.Load(bgName + bgNo, typeof(TextAsset)) as TextAsset;
		if (bytes != null) {
			this.gameObject.GetComponent<Renderer>().sharedMaterial = Instantiate(material);
			this.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = Cross.TextureCustom.ToTexture2D(bytes, FilterMode.Bilinear);
			this.gameObject.SetActive(true);
		} else {
			this.gameObject.SetActive(false);
		}
	}

	public void Set(int bgNo)
	{
		this.bgNo = bgNo;
		this.Set ();
	}
}
