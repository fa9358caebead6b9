/*
 * Moves the racer along x each frame in Run mode and feeds the Animator half of that speed. The
 * timer counts time since the last tap: TapPoint sets a boosted speed and zeroes it, and after 1 s
 * speed falls back to foundationspeed. RootHumSter's staminaFlag chooses between full and reduced
 * speed.
 */
using UnityEngine;

public class RunSpeed : MonoBehaviour {
    [SerializeField]
    private Animator run;
	public RootHumSter rootHumster;
	public int staminaFlag;

	public float foundationspeed = 1f;
	public float speed = 1f;//速さ倍率
	public float timer = 10f;
	public Vector3 currentspeed = Vector3.zero;
    public UISprite speedSprite;

	void Start () {
	}
	
	void Update () {
		if (RaceModeManager.CurrentMode == RaceModeManager.Mode.Run) {
			timer += Time.deltaTime;

            // The player's speed bar fills only in the first 0.3 s after a tap and drains after 1
            // s, with 0.2 as its lowest level.
            if(timer < 0.3f && !rootHumster.cpuFlag)
            {
                if(speedSprite.fillAmount < 1f)
                {
                    speedSprite.fillAmount = speedSprite.fillAmount + 0.05f;
                }
            }

			if (timer > 1f) {
				speed = foundationspeed;

                if (!rootHumster.cpuFlag)
                {
                    if (speedSprite.fillAmount > 0.2f)
                    {
                        speedSprite.fillAmount = speedSprite.fillAmount - 0.05f;
                    }
                }

            }
			if (staminaFlag == 0) {
				currentspeed = Vector3.right * speed;
			} else if (staminaFlag == 1) {
				// Tired speed with guts 0 is half; guts 50 gives speed / 1.5.
				currentspeed = Vector3.right * (speed / (2f - rootHumster.guts / 100f));
			}

			rootHumster.gameObject.transform.localPosition += currentspeed;
			run.SetFloat ("speed", currentspeed.x / 2f);
		} else {
			run.SetFloat ("speed", 0f);
		}
	}
}
