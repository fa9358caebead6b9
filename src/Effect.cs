/*
 * Shows a combo effect: it picks a sprite from a table of combo thresholds, pops the object in
 * with an iTween scale from near zero to full size, and then turns a color tween back on once the
 * scale finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Effect : MonoBehaviour {
	[System.Serializable]
	public class EffectLevel{
		public int combo;
		public string spriteName;
	}
	public const float TIME = 0.3f;
	public const float DELAY = 0.3f;
	public List<EffectLevel> effectLevel;
	public UISprite sprite;
	public TweenColor color;

	/// <summary>
	/// The effectLevel list must be sorted by ascending combo. The chosen sprite belongs to the
	/// highest threshold not above combo. With thresholds 3, 5 and 10, a combo of 7 picks index 1
	/// and a combo of 12 picks index 2. A combo below the first threshold shows nothing.
	/// </summary>
	public void TweenEffect( int combo ){
		if(effectLevel == null){
			return;	
		}
		if( effectLevel[0].combo > combo){
			return;
		}

		if(sprite == null){
			return;
		}
		
		for(int i=0;i<effectLevel.Count-1;i++){
			if(effectLevel[i] == null || effectLevel[i+1] == null){
				continue;
			}

			if( (effectLevel[i].combo <= combo && combo < effectLevel[i+1].combo)
			|| (i== effectLevel.Count-2 && (effectLevel[i+1].combo <= combo))
			){
				if(sprite != null){
					// The color tween is reset and held off during the scale-in, and FinishScale
					// turns it back on.
					color.ResetToBeginning();
					color.enabled = false;
					sprite.spriteName = effectLevel[combo < effectLevel[i+1].combo ? i : i+1].spriteName;
					sprite.alpha = 1;
					gameObject.transform.localScale = Vector3.one * 0.0001f;
					Hashtable args = new Hashtable();
					args.Add("x", 1);
					args.Add("y", 1);
					args.Add("z", 1);
					args.Add("time", TIME);
					args.Add("islocal", true);
					// iTween sends the FinishScale message to this GameObject when the scale
					// completes.
					args.Add("oncomplete","FinishScale");
					iTween.ScaleTo(gameObject, args);

				}
				return;
			}

		}

	}

	void FinishScale(){
		if(color == null){
			return;	
		}
		
		color.enabled = true;
	}

}
