/*
 * Shows the player's level and a fill bar of star progress toward the next level. Init sets the
 * bar directly. AddHaveStar raises a target ratio, and Update moves the bar toward it in steps.
 * When the bar passes 1, Update wraps it, refreshes the level and plays the heart particle.
 * callMethod runs when the target is reached or the maximum level is found.
 */
using UnityEngine;
using Cross;

public class LevelMeter : MonoBehaviour
{
	public UILabel levelNumLabel;
	public UILabel levelMaxLabel;
	public UISprite levelMeter;
	public ParticleSystem heartParticle;

	public CallMethod callMethod;

	public bool notStart;

	public bool maxStart;

	private float ratio;
	private float ratioPlus;
	private float ratioSpeed;

	/// <summary>
	/// The fill animation takes this many frames, because the speed is the gap divided by 45.
	/// </summary>
	private	const int RatioFrame = 45;

	private int haveStar = -1;
	private int haveStarPlus = -1;
	private int needStar = -1;

	void Start ()
	{
		if(VisitManager.VisitMode) {
			gameObject.SetActive(false);
		}

		if(notStart) {
			return;
		}
		Init();
	}

	public void Init () {
		levelNumLabel.text = SaveData.instance.data.level.ToString();
		
		ratio = 0;
		
		maxStart = SaveData.instance.levelMax;

		if (SaveData.instance.levelMax) {
			levelMeter.fillAmount = 1;
			levelMaxLabel.gameObject.SetActive(true);
			levelMaxLabel.text = "MAX";
		}else {
			string looText = string.Empty;

			if(SaveData.instance.currentLevel != null &&
				SaveData.instance.nextLevel != null)
			{
				// Counts only stars earned past the current level's threshold; for example, 30
				// total, a current threshold of 20 and a next threshold of 40 give 10/20 = 0.5.
				haveStar = WorldManager.getStageStarsNumAll() -
					SaveData.instance.currentLevel.star;
				
				needStar = SaveData.instance.nextLevel.star -
					SaveData.instance.currentLevel.star;
				
				haveStarPlus = haveStar;
				
				if(needStar > 0) {
					ratio = (float)haveStar / (float)needStar;
				}
			}
			
			levelMeter.fillAmount = ratio;

			levelMaxLabel.text = looText;
		}

		ratioPlus = ratio;
	}

	void Update() {
		// The animation runs only while the target differs, and it stops when ratio is clamped to
		// ratioPlus below.
		if(ratio != ratioPlus) {
			ratio += ratioSpeed;
			
			if(ratio >= 1) {
				// Crossing 1 means a level boundary, so both values drop by 1 and the rest carries
				// onto the next bar; for example, a target of 1.2 becomes 0.2.
				ratio -= 1;
				ratioPlus -= 1;
				
				levelNumLabel.text = SaveData.instance.data.level.ToString();
				
				heartParticle.gameObject.SetActive(true);
				heartParticle.Play();

				if(LevelMaxCheck())
				{
					return;
				}
			}
			
			if(ratio >= ratioPlus) {
				ratio = ratioPlus;
				if(callMethod != null) {
					callMethod.Call();
				}
			}

			levelMeter.fillAmount = ratio;
		}
	}

	private	bool	LevelMaxCheck()
	{
		if(SaveData.instance.levelMax) {
			Init();
			if(callMethod != null) {
				callMethod.Call();
			}
			return true;
		}
		return false;
	}
	public void AddHaveStar(int add) {
		// A meter that started at maximum never animates; it only re-initializes when the level is
		// still at maximum.
		if(maxStart) {
			if(LevelMaxCheck()) {
				return;
			}
		}else {
			// haveStarPlus builds up across calls, so each call aims at the running total.
			haveStarPlus += add;
			ratioPlus = (float)haveStarPlus / (float)needStar;

			// For example, ratio 0.5 with a target of 0.8 moves 0.3/45, about 0.0067, per frame.
			ratioSpeed = (ratioPlus - ratio) / RatioFrame;
		}
	}
}
