/*
 * Lets the player drag a feather toy over the city UI and spend it on a cat. SetFeatherToy shows
 * the chosen toy at the origin and sets the static IsUse flag. Update then circles a finger hint
 * around the toy until IsPress turns true, and after that moves the toy to the first touch until
 * that touch ends. Use saves the toy's effect on a cat, spends one toy, logs the event and calls
 * Cancel, which hides the toy and clears IsUse.
 */
using UnityEngine;

public class FeatherToyManager : MonoBehaviour {
	
	public static bool IsUse;
	public static bool IsPress;
	
	[SerializeField]
	private GameObject fingerObject;
	
	/// <summary>
	/// The horizontal radius of the hint's path; the vertical radius is half this, giving an
	/// ellipse.
	/// </summary>
	private const float fingerRadius = 20;
	/// <summary>
	/// A fraction of a turn kept in [0, 1); it advances one full turn per second.
	/// </summary>
	private float fingerAngle;
	
	[SerializeField]
	private Camera uiCamera;
	
	private Vector3 pos;
	private Touch touch;
	
	[SerializeField]
	private GameObject featherToyObject;
	[SerializeField]
	private UISprite featherToySprite;
	
	private Mst_Feather_Toy currentFeatherToy;
	
	[SerializeField]
	private FeatherToyItem featherToyItem;
	
	/// <summary>
	/// Assigned in Start, so CancelStatic does nothing before then.
	/// </summary>
	public static FeatherToyManager Instance = null;
	
	public static string GetImageNameNGUI(int id) {
		return "feather_toy_" + id;
	}
	
	public static string GetSpritePath(int id) {
		return "Sprite/Feeling/" + GetImageNameNGUI(id);
	}
	
	void Start () {
		Instance = this;
		
		IsUse = false;
		IsPress = false;
	}
	
	void OnDisable() {
		IsUse = false;
		IsPress = false;
	}
	
	void Update() {
		
		if (featherToyObject.activeSelf == false || IsUse == false) {
			return;
		}
		
		fingerObject.SetActive(!IsPress);
		if (fingerObject.activeSelf) {
			fingerAngle += Time.deltaTime;
			if (fingerAngle >= 1) {
				fingerAngle -= 1;
			}
			
			// Turns to radians, for example 0.25 gives π/2, which places the finger at (20, 0).
			float angle = fingerAngle * 360 * Mathf.PI / 180;
			
			// At angle 0 the offset is (0, 10), directly above the toy.
			Vector3 offsetPos = new Vector3(Mathf.Sin(angle) * fingerRadius, Mathf.Cos(angle) * fingerRadius / 2, 0);
			fingerObject.transform.SetLocalPosition(offsetPos);
		}
		
		if (IsPress == false) {
			return;
		}
		
		pos = Vector3.zero;
		
		bool IsTouching = false;
		bool IsRelease = false;
		// Only the first touch is read, so without touches the toy never moves.
		if (Input.touchCount > 0)
		{
			touch = Input.GetTouch(0);
			pos = touch.position;
			
			IsTouching = true;
			
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				IsRelease = true;
			}
		}
		
		if (IsTouching) {
			featherToyObject.transform.position = uiCamera.ScreenToWorldPoint(pos);
		}
		
		if (IsRelease) {
			IsPress = false;
		}
	}
	
	public void SetFeatherToy(Mst_Feather_Toy mstFeatherToy) {
		if (mstFeatherToy == null) {
			return;
		}
		
		CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.FeatherToy);
		
		currentFeatherToy = mstFeatherToy;
		
		featherToyObject.SetActive(true);
		
		featherToySprite.spriteName = GetImageNameNGUI(currentFeatherToy.id);
		
		featherToyObject.transform.SetLocalPosition(Vector3.zero);
		
		IsUse = true;
	}
	
	public void Use(CatManager catManager) {
		// Does nothing unless a drag is in progress.
		if (catManager == null || currentFeatherToy == null || IsPress == false) {
			return;
		}
		
		SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, catManager.catNo, catManager.identityNo, 6, currentFeatherToy.love);
		SaveData.instance.LoadUserCat();
		
		catManager.SetFeatherToyMotion(currentFeatherToy);
		
		// The count is read after the decrement, so the log gets the remaining number.
		SaveData.instance.AddItemCity(ORMAccessMst.MstItemCategory.featherToy, currentFeatherToy.id, -1, true);
		int itemNum = SaveData.instance.GetItemCityNum(ORMAccessMst.MstItemCategory.featherToy, currentFeatherToy.id);
		
		
		// state06 comes from the emergency-care animal's record, not from catManager's cat, and is
		// 0 if no record exists.
		Tbl_User_Item stateData = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, SaveData.instance.data.emergencyCareAnimalId, SaveData.instance.data.emergencyCareAnimalIdentityNo);
		int state06 = 0;
		if (stateData != null) {
			state06 = stateData.state06;
		}
		
		//猫じゃらしを使った時のログ
		BuyDiamondWindow.SendUserItemsData(55, currentFeatherToy.id, currentFeatherToy.love, catManager.catNo, catManager.identityNo, state06, itemNum, SaveData.instance.data.coinNum, SaveData.instance.data.diamondPoint);
		
		Cancel();
	}
	
	public void Cancel() {
		
		// IsPress is left unchanged, but Update stops acting once IsUse is false.
		featherToyItem.ResetCameraMove();
		featherToyItem.OnPress(false);
		
		featherToyObject.SetActive(false);
		
		IsUse = false;
	}
	
	public static void CancelStatic() {
		if (Instance != null) {
			Instance.Cancel();
		}
	}
}
