/*
 * A full-screen sprite fades between opaque black and transparent, driven by a state machine that
 * Update steps once per frame. StartFadeIn and StartFadeOut pick a setup mode, which builds a Fade
 * and moves on to the ticking mode. When the Fade reports that it is done, the finish step
 * notifies the SceneManager.
 */
using UnityEngine;

public class LoadManager : MonoBehaviour
{
	public const float FADE_TIME = 0.5f;

	public UISprite				 background = null;
    public SceneManager          scene      = null;
	public Fade                  fade       = null;
	public Mode                  mode       = Mode.FadeIn;

    private void Update()
    {
        switch (mode)
        {
			// The default mode FadeIn with no Fade assigned waits here until a Fade exists.
			case Mode.None			:		None();			break;
			case Mode.FadeInSet		:		FadeInSet();	break;
			case Mode.FadeIn		:		FadeIn();		break;
			case Mode.FinishFadeIn	:		FinishFadeIn();	break;
			case Mode.FadeOutSet	:		FadeOutSet();	break;
			case Mode.FadeOut		:		FadeOut();		break;
			case Mode.FinishFadeOut	:		FinishFadeOut(); break;
		}
    }

	private void None()
	{
	}

	private void FadeInSet()
	{
		background.enabled = true;
		fade = new Fade(background, FADE_TIME, new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 0.0f));
		mode = Mode.FadeIn;
	}

	private void FadeIn()
	{
		if(fade != null && fade.Update() == true)
		{
			mode = Mode.FinishFadeIn;
		}
	}

	private void FinishFadeIn()
	{
		// Hides the now-transparent sprite so it no longer covers the scene.
		background.enabled = false;
		scene.FinishFadeIn();
		mode = Mode.None;
	}

	private void FadeOutSet()
	{
		background.enabled = true;
		fade = new Fade(background, FADE_TIME, new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f));
		mode = Mode.FadeOut;
	}

	private void FadeOut()
	{
		if(fade != null && fade.Update() == true)
		{
			mode = Mode.FinishFadeOut;
		}
	}

	/// <summary>
	/// The mode is left unchanged, so scene.FinishFadeOut is called every frame until another mode
	/// is set, and the sprite stays enabled and black.
	/// </summary>
	private void FinishFadeOut()
	{
		scene.FinishFadeOut();
	}

	public void StartFadeOut()
	{
		mode = Mode.FadeOutSet;
	}

	public void StartFadeIn()
	{
		mode = Mode.FadeInSet;
	}

	public enum Mode
	{
		None = 0,
		FadeInSet,
		FadeIn,
		FinishFadeIn,
		FadeOutSet,
		FadeOut,
		FinishFadeOut,
	}

	/// <summary>
	/// Lerps a sprite's color over a fixed duration, measured with real time so Time.timeScale has
	/// no effect.
	/// </summary>
	public class Fade
    {
		public UISprite			sprite			= null;
        public float            time            = 0.0f;
        public Color            startColor      = new Color();
        public Color            endColor        = new Color();
		public float			startTime		= 0.0f;
        public float            progressTime    = 0.0f;

        public Fade(UISprite sprite, float time, Color startColor, Color endColor)
		{
			this.sprite = sprite;
			this.time = time;
			this.startColor = startColor;
			this.endColor = endColor;
			this.sprite.color = this.startColor;
            // The fade start is stored in progressTime; Update measures elapsed time from it.
            this.progressTime = Time.realtimeSinceStartup;
        }

		public bool Update()
		{
            // Color.Lerp clamps t, so overshooting frames stay at endColor. With time 0.5, 0.25 s
            // elapsed gives t = 0.5 and alpha 0.5.
            sprite.color = Color.Lerp(startColor, endColor, (Time.realtimeSinceStartup - progressTime) / time);

			if(time <= Time.realtimeSinceStartup - progressTime)
			{
				return true;
			}

			return false;
        }
	}
}
