using UnityEngine;

namespace Cross
{
	/// <summary>
	/// Plays sprites in turn on the UI2DSprite of this object, fps frames a second; disabling the
	/// component stops it on the current frame.
	/// </summary>
	public class NGUI2DSpriteSimpleAnimation : MonoBehaviour
	{
		public Sprite[] sprites = new Sprite[0];
		public float fps = 10f;
		public bool loop = true;

		private UI2DSprite sprite;
		private float time;

		void Start()
		{
			sprite = GetComponent<UI2DSprite>();
		}

		void Update()
		{
			if (sprite == null || sprites == null || sprites.Length == 0 || fps <= 0f)
			{
				return;
			}

			time += Time.deltaTime;
			int frame = (int)(time * fps);
			frame = loop ? frame % sprites.Length : System.Math.Min(frame, sprites.Length - 1);
			sprite.sprite2D = sprites[frame];
		}
	}
}
