using UnityEngine;

namespace Cross
{
	/// <summary>
	/// Plays spriteNames in turn on the UISprite of this object, fps frames a second; disabling
	/// the component stops it on the current frame.
	/// </summary>
	public class NGUISpriteSimpleAnimation : MonoBehaviour
	{
		public string[] spriteNames = new string[0];
		public float fps = 10f;
		public bool loop = true;

		private UISprite sprite;
		private float time;

		void Start()
		{
			sprite = GetComponent<UISprite>();
		}

		void Update()
		{
			if (sprite == null || spriteNames == null || spriteNames.Length == 0 || fps <= 0f)
			{
				return;
			}

			time += Time.deltaTime;
			int frame = (int)(time * fps);
			frame = loop ? frame % spriteNames.Length : System.Math.Min(frame, spriteNames.Length - 1);
			sprite.spriteName = spriteNames[frame];
		}
	}
}
