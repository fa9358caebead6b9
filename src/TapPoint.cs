/*
 * Handles presses on the player's button and acts on runspeed and its rootHumster according to
 * RaceModeManager's mode. In Run mode a press jumps inside the hurdle window, takes a bite while
 * eating, or otherwise boosts speed for one second. In Go mode the first press multiplies speed by
 * 5. Update tints the button red while RootHumSter keeps changeSpriteFlag set.
 */
using UnityEngine;

public class TapPoint : MonoBehaviour {

	[SerializeField]
	private RunSpeed runspeed;
	[SerializeField]
	private GameObject tweenTarget;
	[SerializeField]
	private	UILabel	animationLabel;
	[SerializeField]
	private UISprite buttonSprite;
	public	bool	changeSpriteFlag = false;

	private float angle;
	private int combo;
	private bool anglePlus = true;
	private bool comboflag = false;

	void Start () {
	}

	void Update () {
		if (changeSpriteFlag) {
			buttonSprite.color = Color.red;//赤
		}else{
			buttonSprite.color = Color.white;
		}
	}

	/// <summary>
	/// NGUI press event; only the press-down edge acts.
	/// </summary>
	void OnPress (bool isDown){
		if (isDown) {
			if (RaceModeManager.CurrentMode == RaceModeManager.Mode.Run) {
				//jump
				if (runspeed.rootHumster.transform.localPosition.x >= runspeed.rootHumster.hurdleobj.transform.localPosition.x - 60
					&& runspeed.rootHumster.transform.localPosition.x <= runspeed.rootHumster.hurdleobj.transform.localPosition.x) {
						runspeed.rootHumster.jumpFlag = true;
						runspeed.rootHumster.hukidashi.Close ();
						runspeed.rootHumster.AnimationLabelGood ();
				}else if (runspeed.rootHumster.eat.activeSelf) {
					runspeed.rootHumster.eatNum -= 10;
				} else {
					// The boost to 2.5 times base applies only if over 1 s has passed since the
					// last tap; faster taps just restart the timer.
					if (runspeed.timer > 1f) {
						runspeed.speed = runspeed.foundationspeed * 2.5f;
					}
						AnimationLabelFight ();
					runspeed.timer = 0f;
					if (runspeed.staminaFlag != 2) {
						runspeed.rootHumster.staminaCurrent -= 5f;
					} else {
						// While exhausted, each tap restores 2 percent of staminaMAX, which is 2
						// when the max is 100.
						runspeed.rootHumster.staminaCurrent += (runspeed.rootHumster.staminaMAX * 0.02f);
					}
				}
			} else if (RaceModeManager.CurrentMode == RaceModeManager.Mode.Go) {
				//dash
				if (!startDashFlag) {
					startDashFlag = true;
					runspeed.speed = runspeed.speed * 5f;
					runspeed.timer = 0f;
				} else if (runspeed.staminaFlag != 2) {
					runspeed.rootHumster.staminaCurrent -= 5f;
				}
			}else{
				if (runspeed.staminaFlag != 2) {
					runspeed.rootHumster.staminaCurrent -= 5f;
				}
			}
		}
	}

	bool	startDashFlag = false;

	void AnimationDamDam ()
	{
		// Scales the target to 1.1 in 0.02 s, and the oncomplete handler returns it to 1 over 0.08
		// s.
		iTween.ScaleTo (tweenTarget, iTween.Hash ("x", 1.1f, "y", 1.1f, "islocal", true, "time", 0.02f,
			"easeType", iTween.EaseType.easeInOutBack, "oncomplete", "AnimationDamDamEnd", "oncompletetarget", gameObject));
	}

	void AnimationDamDamEnd ()
	{
		iTween.ScaleTo (tweenTarget, iTween.Hash ("x", 1f, "y", 1f, "islocal", true, "time", 0.08f,
			"easeType", iTween.EaseType.easeInOutBack));
	}

	void AnimationLabelFight ()
	{
		animationLabel.text = "Fight!!";
		animationLabel.enabled = true;
		animationLabel.transform.localPosition = new Vector3 (22f, -250f, 0f);
		iTween.MoveTo (animationLabel.gameObject, iTween.Hash ("y", -140f, "islocal", true, "oncomplete", "AnimationLabelFightEnd", "oncompletetarget", gameObject));
	}

	void AnimationLabelFightEnd ()
	{
		animationLabel.enabled = false;
	}
}
