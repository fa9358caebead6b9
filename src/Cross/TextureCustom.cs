using UnityEngine;

namespace Cross
{
	public static class TextureCustom
	{
		/// <summary>
		/// Makes a texture from image bytes (PNG or JPG) kept as a TextAsset; null when there are
		/// no bytes.
		/// </summary>
		public static Texture2D ToTexture2D(this TextAsset textAsset, FilterMode filterMode)
		{
			if (textAsset == null || textAsset.bytes == null)
			{
				return null;
			}

			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(textAsset.bytes);
			texture.filterMode = filterMode;
			return texture;
		}
	}
}
