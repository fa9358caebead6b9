/*
 * A shot that rises at WheelGame.PlayerSpeed per second once shoot is set, and on its first valid
 * trigger contact reports to wheelGame. Only the wheel's collider counts as a hit. SetNeedleAnime
 * shrinks the needle to height 2, and Update grows it back 72 units per frame to its saved height.
 */
using UnityEngine;

public class WheelTarget : MonoBehaviour {
	public WheelGame wheelGame;

	public UISprite ball;
	public UISprite needle;
	public SphereCollider collider;

	public bool ready;
	public bool shoot;
	public bool needleAnime;
	public bool player = false;
	int needleHeight;
	const int NeedleSpeed = 72;
	
	// Update is called once per frame
	void Update () {
		if (wheelGame == null)
			return;

		if (shoot) {
			transform.localPosition += Time.deltaTime * Vector3.up * WheelGame.PlayerSpeed;
		}

		if (needle != null && needleAnime && needle.height < needleHeight) {
			needle.SetDimensions (needle.width, needle.height + NeedleSpeed);
			if (needle.height >= needleHeight) {
				needle.SetDimensions (needle.width, needleHeight);
				needleAnime = false;
			}
		}
	}

	void OnTriggerEnter (Collider col) {
		// Contacts count only while both ready and shoot are set, and colliders whose parent is a
		// player target are skipped.
		if (!ready || !shoot)
			return;
		if (wheelGame == null || col == null)
			return;

		if (col.transform.parent != null) {
			WheelTarget target = col.transform.parent.GetComponent<WheelTarget> ();
			if (target != null && target.player)
				return;
		}

		// Clearing shoot stops the rise and makes later contacts return early.
		shoot = false;
		wheelGame.RemoveTargetPlayer (this);

		if (col == wheelGame.wheelCollider) {
			wheelGame.Success (this);
		} else {
			wheelGame.Miss (this);
		}
	}

	public void SetNeedleAnime () {
		if (needle == null)
			return;
		needleHeight = needle.height;
		needle.SetDimensions(needle.width, 2);
		needle.alpha = 1f;
		needleAnime = true;
	}
}
