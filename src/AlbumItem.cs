/*
 * Loads an image file into the UITexture, fits its longer side to the widget's original height,
 * and passes clicks to the album manager.
 */
using UnityEngine;
using System.IO;

public class AlbumItem : MonoBehaviour
{
	public UITexture uiTexture;

	[SerializeField]
	private AlbumManager albumManager;

	private string imagePath = string.Empty;

	private float textureHeight;

	private bool isInitial;

	public void Initialize (string path)
	{
		// Height is recorded once, since later calls resize the widget and rereading it would
		// shrink each image.
		if (!isInitial) {
			textureHeight = uiTexture.height;
			isInitial = true;
		}


		imagePath = path;

		byte[] bytes = File.ReadAllBytes(path);
		Texture2D texture2D = new Texture2D (0, 0, TextureFormat.RGB24, false);
		ImageConversion.LoadImage (texture2D, bytes);
		texture2D.Apply (true, true);
		bytes = null;
		// Frees the previous texture before replacing it.
		TextureRelease ();
		uiTexture.mainTexture = texture2D;
		uiTexture.MakePixelPerfect ();
		// Longer side becomes textureHeight: 200x100 with textureHeight 300 gives 300x150.
		if (uiTexture.width > uiTexture.height) {
			float width = textureHeight * uiTexture.height / (float)uiTexture.width;
			uiTexture.SetDimensions ((int)textureHeight, (int)width);
		} else {
			float width = textureHeight * uiTexture.width / (float)uiTexture.height;
			uiTexture.SetDimensions ((int)width, (int)textureHeight);
		}
	}

	private void TextureRelease ()
	{
		if (uiTexture.mainTexture != null) {
			Destroy (uiTexture.mainTexture);
		}
	}

	public void Click()
	{
		albumManager.ClickItem (uiTexture.mainTexture, imagePath);
	}

	public void ClickEdit()
	{
		albumManager.OpenEdit (this);
	}
}
