/*
 * Blends a UISprite's color back and forth between its starting color and aimColor, with one full
 * cycle every 1/speed seconds, driven by a cosine phase that advances each frame.
 */
using UnityEngine;
using System;

public class BreathMoveColor : MonoBehaviour
{
	public Color		aimColor;
	public UISprite		uiSpriteTarget;
	System.Action<Color>	updateSprite;
	public float			animationCurve;
	Color					defaultColor;
	public float			speed = 1;

	// Use this for initialization
	void Start ()
	{
		InitColor ();
	}

	// Update is called once per frame
	void Update ()
	{
		UpdateColor ();
	}

	void InitColor ()
	{
		if ( uiSpriteTarget != null ) {
			updateSprite	= UpdateUISprite;
			defaultColor	= uiSpriteTarget.color;
		}
	}

	void UpdateColor ()
	{
		animationCurve += Time.deltaTime * Mathf.PI * 2 * speed;
		// Subtracting 100π removes 50 whole cycles, so the cosine is unchanged while the phase
		// stays small.
		if ( animationCurve > Mathf.PI * 100 ) {
			animationCurve -= Mathf.PI * 100;
		}
		float curve		= Mathf.Cos ( animationCurve );
		// At phase 0 the weights are 1 and 0, giving the start color; at π they are 0 and 1,
		// giving aimColor.
		float colorRatioA	= 0.5f + ( curve * 0.5f );
		float colorRatioB	= 0.5f - ( curve * 0.5f );
		Color col		= defaultColor * colorRatioA + aimColor * colorRatioB;

		updateSprite ( col );
	}

	// ui Sprite.
	void UpdateUISprite ( Color color )
	{
		uiSpriteTarget.color = color;
	}
}
