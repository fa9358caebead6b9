/*
 * Shows a floating "+N" popup with an experience-star or coin sprite, moves it along a position
 * tween, and destroys its own object once the tween component is disabled.
 */
using UnityEngine;

public class TrainingEffect : MonoBehaviour {

	public TweenPosition tweenPos;

	public UILabel addNumLabel;

	public UISprite sprite;

	public enum EffectType
	{
		Exp,
		Coin
	}

	public void Init(EffectType type, int addNum)
	{
		// The tween endpoints are scaled by localScale.x and then placed relative to the object.
		// With scale 2, localPosition (10,0,0), from (0,5,0) and to (0,20,0), the result is from
		// (10,10,0) and to (10,50,0). Scale and position must be set before Init runs, and a
		// second call would apply the scale and offset again.
		tweenPos.from *= transform.localScale.x;
		tweenPos.from += transform.localPosition;

		tweenPos.to *= transform.localScale.x;
		tweenPos.to += tweenPos.from;

		// A zero or negative amount hides the label and leaves only the sprite showing.
		if(addNum > 0)
		{
			addNumLabel.text = "+" + addNum;
		}
		else
		{
			addNumLabel.gameObject.SetActive(false);
		}

		switch(type)
		{
		case EffectType.Exp:
			sprite.spriteName = "ham_level_star";
			break;

		case EffectType.Coin:
			sprite.spriteName = "coin";
			break;
		}
	}


	void Update()
	{
		if(!tweenPos.enabled)
		{
			Destroy(gameObject);
		}
	}

}
