/*
 * Lays items out on an ellipse each frame, turns the ring with horizontal drags, and eases it to
 * the nearest slot after release. Update counts the usable items (sprite set and active, panel
 * set). With exactly one, it sets onlyMode and shows only that item at the front. Otherwise it
 * spaces the items evenly from the shared angle, lets Calc place and tint each one, and re-sorts
 * panel depths by z. OnPress and OnDrag feed the drag flag and movePower that the snap step reads,
 * and SetAngleFromIndexLater defers a jump until the next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CircleRotation : MonoBehaviour {

	/// <summary>
	/// OnPress disables these behaviours while the ring is pressed and re-enables them on release.
	/// </summary>
	public static List<MonoBehaviour> InvalidObjectList = new List<MonoBehaviour>();
	[SerializeField] private List<CircleRotationItem> itemList = new List<CircleRotationItem>();
	/// <summary>
	/// Half-axes of the ellipse: x spans ±width, y spans ±height, and z spans ±width for depth
	/// ordering.
	/// </summary>
	[SerializeField] private float width = 50f;
	[SerializeField] private float height = 15f;
	[SerializeField] private float angle = 0f;
	/// <summary>
	/// speed is radians per unit of drag delta; autoSpeed is radians per frame while snapping.
	/// </summary>
	[SerializeField] private float speed = 0.01f;
	[SerializeField] private float autoSpeed = 0.05f;
	/// <summary>
	/// Each effect multiplies value (1 at the front, 0 at the back) by its Scale and floors the
	/// result at its Min; scale is also capped at 1.
	/// </summary>
	[SerializeField] private bool scale = false;
	[SerializeField] private float scaleScale = 1.0f;
	[SerializeField] private float scaleMin = 0.5f;
	[SerializeField] private bool gray = false;
	[SerializeField] private float grayScale = 1.0f;
	[SerializeField] private float grayMin = 0.5f;
	[SerializeField] private bool alpha = false;
	[SerializeField] private float alphaScale = 1.0f;
	[SerializeField] private float alphaMin = 0.5f;
	[SerializeField] private bool frontDisp = false;
	/// <summary>
	/// Front overlay alpha is value * frontAlphaScale - frontAlphaMinus, floored at frontAlphaMin:
	/// with the defaults it is 1.5 at the front, 0.5 at the sides and 0 at the back.
	/// </summary>
	[SerializeField] private float frontAlphaScale = 2.0f;
	[SerializeField] private float frontAlphaMinus = 0.5f;
	[SerializeField] private float frontAlphaMin = 0.0f;
	/// <summary>
	/// While onlyMode is set, Update shows only onlyIndex and OnDrag ignores drags.
	/// </summary>
	public bool onlyMode = false;
	public int onlyIndex = -1;
	private List<CircleRotationItem> itemSotrList = new List<CircleRotationItem> ();
	private Vector3 pos;
	private const float TwoPI = Mathf.PI * 2;
	private float sin;
	private float cos;
	private float value;
	[SerializeField] private bool autoMove = true;
	/// <summary>
	/// Fraction of one slot width within which snapping keeps the nearest slot whatever the drag
	/// direction.
	/// </summary>
	[SerializeField] private float forgiveAngle = 0.1f;
	private bool drag = false;
	/// <summary>
	/// targetCheck marks the snap target as chosen and autoComplete marks it as reached; OnPress
	/// clears both. movePower sums the angle change of the current drag.
	/// </summary>
	private bool autoComplete = false;
	private bool targetCheck = false;
	private float targetAngle = 0f;
	private float movePower = 0f;
	private List<float> targetList = new List<float>();
	/// <summary>
	/// -1 means no pending jump.
	/// </summary>
	private int setAngleFromIndex = -1;

	private void Update() {

		if (itemList == null || itemList.Count <= 0) {return;}
		// nullCount counts usable items, and nullIndex ends as the last usable index.
		int nullCount = 0;
		int nullIndex = -1;
		for (int i=0, j=itemList.Count; i<j; i++) {
			if (itemList [i].sprite == null || !itemList [i].sprite.gameObject.activeSelf || itemList [i].panel == null) {
				continue;
			}
			nullCount++;
			nullIndex = i;
		}
		// With no usable items there is no layout, and the divisions by nullCount below are never
		// reached.
		if (nullCount <= 0) {return;}
		if (nullCount == 1) {
			onlyMode = true;
			onlyIndex = nullIndex;
		}

		// Converts an index over all items into a slot among usable items: it shifts down past
		// each unusable item before it and is dropped if it names one. Example: index 3 with item
		// 1 unusable becomes 2.
		if(setAngleFromIndex != -1){
			for(int i = itemList.Count - 1; i >= 0; i--){
				if (itemList [i].sprite == null || !itemList [i].sprite.gameObject.activeSelf || itemList [i].panel == null) {
					if (setAngleFromIndex > i) {
						setAngleFromIndex--;
					}else if(setAngleFromIndex == i){
						setAngleFromIndex = -1;
					}
				}
			}
			SetAngleFromIndex(nullCount);
			setAngleFromIndex = -1;
		}

		// Hides every other panel and places the chosen one at angle 0, the front centre. Items
		// without a scaleObject are skipped here.
		if (onlyMode && onlyIndex >= 0 && itemList != null && itemList.Count > onlyIndex) {
			for (int i=0, j=itemList.Count; i<j; i++) {
				if (itemList [i].sprite == null || itemList [i].panel == null|| itemList[i].scaleObject == null) {
					continue;
				}
				if (onlyIndex != i) {
					itemList [i].panel.gameObject.SetActive (false);
				} else {
					itemList [i].panel.gameObject.SetActive (true);
					sin = Mathf.Sin (0);
					cos = Mathf.Cos (0);
					Calc (i, sin, cos);
				}
				itemList [i].index = i;
			}
		} else {

			itemSotrList.Clear ();
			int count = 0;
			for (int i=0, j=itemList.Count; i<j; i++) {
				if (itemList [i].sprite == null || itemList [i].panel == null) {
					continue;
				}
				if (itemList [i].sprite.gameObject.activeSelf) {
					itemList [i].panel.gameObject.SetActive (true);
				}else{
					continue;
				}
				// Each usable item gets an angle from its order among usable items, offset by the
				// shared angle; with 4 items, the second sits at π/2 + angle.
				sin = Mathf.Sin (TwoPI * ((float)count / (float)nullCount) + angle);
				cos = Mathf.Cos (TwoPI * ((float)count / (float)nullCount) + angle);

				Calc (i, sin, cos);
				itemList [i].index = i;

				itemSotrList.Add (itemList [i]);
				count++;
			}

			// Sorts by z descending after truncation to int, so the farthest item comes first.
			// Depths then run from -Count up to -1, which gives the front panel the highest depth.
			itemSotrList.Sort(
				delegate (CircleRotationItem a, CircleRotationItem b){
					return (int)b.panel.transform.localPosition.z - (int)a.panel.transform.localPosition.z;
				}
			);

			for (int i=0, j=itemSotrList.Count; i<j; i++) {
				if (itemSotrList [i].panel == null) {
					continue;
				}
				itemSotrList [i].panel.depth = i - itemSotrList.Count;
			}

			if (!drag && autoMove && !autoComplete) {
				if(!targetCheck){
					targetCheck = true;
					float item = TwoPI / nullCount;
					float inre = 99999f;
					float minus = 99999f;
					int inreNo = 0;
					targetList.Clear();
					// Candidate slots step by one slot width from item * -nullCount. With 4
					// usable items, they run from -2π to 2π in steps of π/2.
					for(int i=0, j=nullCount * 2 + 1; i<j; i++){
						targetList.Add(item * (i - nullCount));
					}
					for(int i=0, j=targetList.Count; i<j; i++){
						// Keeps the candidate nearest the current angle; on a tie the earlier one
						// is kept.
						minus = Mathf.Abs(angle - targetList[i]);
						if(inre > minus){
							inre = minus;
							inreNo = i;
							targetAngle = targetList[i];
						}
					}
					// Past the forgive band, the target moves one slot further when the last drag
					// moved the way the angle already lies. Example: 4 items, forgive 0.1, angle
					// 0.3 after a positive drag targets π/2 instead of 0.
					if(Mathf.Abs(inre) > item * forgiveAngle){
						if(angle - targetAngle > 0 && movePower > 0){
							targetAngle = targetList[(inreNo + 1) % targetList.Count];
						}else if(angle - targetAngle < 0 && movePower < 0){
							targetAngle = targetList[(inreNo - 1 + targetList.Count) % targetList.Count];
						}
					}
				}
				// Steps autoSpeed per frame and clamps onto the target, then sets autoComplete so
				// snapping stops until the next press.
				if(angle > targetAngle){
					angle -= autoSpeed;
					if(angle <= targetAngle){
						angle = targetAngle;
						autoComplete = true;
					}
				}else if(angle < targetAngle){
					angle += autoSpeed;
					if(angle >= targetAngle){
						angle = targetAngle;
						autoComplete = true;
					}
				}
				AngleCheck();
			}
		}
	}

	private void Calc(int i, float sin, float cos){

		// value maps cos from [-1,1] to [0,1]. The front item (cos 1) gets the lowest y and the
		// most negative z.
		value = (cos + 1) / 2;

		pos.x = width * sin;
		pos.y = -height * cos;
		pos.z = -width * cos;
		itemList [i].panel.transform.localPosition = pos;

		if (scale) {
			float scaleNum = value * scaleScale;
			if (scaleNum > 1) {
				scaleNum = 1;
			} else if (scaleNum < scaleMin) {
				scaleNum = scaleMin;
			}
			itemList [i].scaleObject.transform.localScale = Vector3.one * scaleNum;
		}

		if (gray) {
			float grayNum = value * grayScale;
			if (grayNum < grayMin) {
				grayNum = grayMin;
			}
			// Grey has no upper cap, and the new Color has alpha 1.
			itemList [i].sprite.color = new Color (grayNum, grayNum, grayNum);
		}

		if (alpha) {
			float alphaNum = value * alphaScale;
			if (alphaNum < alphaMin) {
				alphaNum = alphaMin;
			}
			itemList [i].sprite.alpha = alphaNum;
		}

		if (frontDisp && itemList[i].frontDisp != null) {
			float alphaNum = value * frontAlphaScale - frontAlphaMinus;
			if (alphaNum < frontAlphaMin) {
				alphaNum = frontAlphaMin;
			}
			itemList [i].frontDisp.alpha = alphaNum;
		}
	}

	public void OnPress(bool isDown){
		for (int i = 0, j = InvalidObjectList.Count; i < j; i++) {
			if (InvalidObjectList [i] == null) {
				continue;
			}
			InvalidObjectList [i].enabled = !isDown;
		}
		drag = isDown;
		// A press resets the snap state and movePower, so the next release picks its target from
		// this drag alone.
		if (isDown) {
			autoComplete = false;
			targetCheck = false;
			movePower = 0;
		}
	}

	public void OnDrag(Vector2 delta){
		if (onlyMode) {return;}
		angle += delta.x * speed;
		movePower += delta.x * speed;
		AngleCheck ();
	}

	private void AngleCheck(){
		// Wraps by one turn at ±2π, keeping the angle inside the candidate range of -2π to 2π.
		if (angle >= TwoPI) {
			angle -= TwoPI;
		} else if (angle <= -TwoPI) {
			angle += TwoPI;
		}
	}

	private void ChangeAutoMove(){
		autoMove = !autoMove;
	}

	/// <summary>
	/// Applied by the next Update, after usable items have been counted.
	/// </summary>
	public void SetAngleFromIndexLater(int index){
		setAngleFromIndex = index;
	}

	/// <summary>
	/// Turns the ring so that slot faces the front: angle = -index·2π/itemCount, so slot 1 of 4
	/// gives -π/2. A negative or out-of-range slot leaves the angle unchanged.
	/// </summary>
	public void SetAngleFromIndex(int itemCount){
		if (itemCount <= setAngleFromIndex || setAngleFromIndex < 0) {return;}
		float item = TwoPI / itemCount;
		angle = item * -setAngleFromIndex;
	}
}
