/*
 * Plays a press animation when a pointer goes down and a release animation on click or when the
 * pointer leaves. It does this by putting controllers loaded from Resources into the object's own
 * Animator. tapEnable makes the two alternate: a press only plays while it is false and then sets
 * it, and a release only plays while it is true and then clears it, so repeated exits or clicks
 * after a release do nothing. OnValidate fills in the Animator and both source animators.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ボタンをタップした時のアニメーション
/// </summary>
public class ButtonTapAnimation : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler
{
	[SerializeField]
	private bool set;

	[SerializeField]
	private Animator anim;
	[SerializeField]
	private Animator downAnim;
	[SerializeField]
	private Animator tapAnim;


	private bool tapEnable;

	public void OnDragOut() {
		TapAnimation();
	}

    private void OnEnable() {
		// Clearing the controller when enabled keeps the last played animation from still being
		// assigned when the object reappears.
		if (anim != null) anim.runtimeAnimatorController = null;
    }

	void OnValidate() {
		// set is only an inspector toggle that is cleared at once, so ticking it just reruns this
		// setup.
		if (set) set = false;

		this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

		anim = this.gameObject.GetComponent<Animator>();
		if (anim == null) {
			this.gameObject.AddComponent<Animator>();
			anim = this.gameObject.GetComponent<Animator>();
		}

		string tapAnimResourcesPath = "Anime/ButtonTapAnimation";
		tapAnim = Resources.Load<Animator>(tapAnimResourcesPath);

		string downAnimResourcesPath = "Anime/ButtonDownAnimation";
		downAnim = Resources.Load<Animator>(downAnimResourcesPath);
	}

	void OnPress(bool isDown)
	{
		if (isDown) {
			DownAnimation();
		} else {
			TapAnimation();
		}
	}

	public void TapAnimation() {
		if(anim == null || tapAnim == null || downAnim == null || !tapEnable) return;
		// Clearing the controller before assigning it makes the animation start again even when
		// the same controller was already set.
		anim.runtimeAnimatorController = null;
		anim.runtimeAnimatorController = tapAnim.runtimeAnimatorController;
		tapEnable = false;
	}
	private void DownAnimation() {
		if(anim == null || tapAnim == null || downAnim == null || tapEnable) return;
		anim.runtimeAnimatorController = null;
		anim.runtimeAnimatorController = downAnim.runtimeAnimatorController;
		tapEnable = true;
	}

	public void OnPointerExit(PointerEventData eventData) {
		OnDragOut();
	}

	public void OnPointerDown(PointerEventData eventData) {
		OnPress(true);
	}

	public void OnPointerClick(PointerEventData eventData) {
		OnPress(false);
	}
}
