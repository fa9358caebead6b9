/*
 * Shows one city mission as a two-faced tile. The front shows the mission icon and its progress,
 * capped at the required count, plus a notice marker while the mission is complete but unclaimed.
 * The back is shown once the reward is received. Click passes the tile's mission to the manager's
 * detail window. StartRotate plays a card flip that swaps to the back face at the midpoint and
 * then calls the manager's FinishRotate.
 */
using UnityEngine;
using System.Collections;

public class CityMissionItem : MonoBehaviour
{
	[SerializeField]
	private CityMissionManager cityMissionManager;
	[SerializeField]
	private UISprite missionSprite;
	[SerializeField]
	private UILabel countLabel;
	[SerializeField]
	private GameObject noticeObject;
	[SerializeField]
	private BoxCollider buttonCollider;
	[SerializeField]
	private GameObject frontObject;
	[SerializeField]
	private GameObject backObject;

	public int id { get; private set; }
	private CityMissionManager.CityMission cityMission;

	/// <summary>
	/// Returns whether the notice marker ends up active, so the manager can OR the results over all
	/// tiles. A null mission only sets id to 0 and returns false, leaving the visuals unchanged.
	/// </summary>
	public bool Initialize( CityMissionManager.CityMission cityMission , bool receive , bool currentFinish , bool resize )
	{
		if( cityMission == null )
		{
			this.id = 0;
			return false;
		}

		this.cityMission	= cityMission;
		
		this.id				= cityMission.id;
		// Restores full width in case an earlier flip left the tile at scale 0.
		if( resize )
		{
			rotateObject.transform.SetLocalScaleX( 1f );
		}

		// The just-claimed mission keeps its front face, with the button disabled and no notice,
		// until the flip swaps it.
		if( receive == false || currentFinish == true )
		{			
			missionSprite.spriteName	= "icon_mission_" + cityMission.id.ToString();

			int	needCount = cityMission.needCount;
			int	currentCount = SaveData.instance.GetItemCityNum( ORMAccessMst.MstItemCategory.cityMission, cityMission.id );

			// For example, progress 12 with need 10 shows "10/10".
			if( currentCount > needCount )
				currentCount = needCount;

			countLabel.text			= currentCount.ToString() + "/" + needCount.ToString();
			noticeObject.SetActive( currentCount >= needCount && currentFinish == false );

			buttonCollider.enabled	= !currentFinish;

			frontObject.SetActive( true );
			backObject.SetActive( false );
		}
		else
		{
			countLabel.text			= string.Empty;
			noticeObject.SetActive(false);
			buttonCollider.enabled	= false;

			frontObject.SetActive( false );
			backObject.SetActive( true );
		}

		return noticeObject.activeSelf;
	}

	public void Click()
	{
		cityMissionManager.OpenDetail( cityMission );
	}

	[SerializeField]
	private GameObject rotateObject;
	[SerializeField]
	private float rotateTime = 1f;
	private float rotateTimeHalf { get { return rotateTime / 2f; } }
	private float rotateCount;

	public void StartRotate()
	{
		rotateCount	= 0f;
		StartCoroutine( UpdateRotate() );
	}

	/// <summary>
	/// Each half takes rotateTime / 2, so with the default of 1 the tile narrows from 1 to 0 over
	/// 0.5 seconds, then widens back over 0.5 seconds.
	/// </summary>
	private IEnumerator UpdateRotate()
	{
		while( rotateCount < rotateTimeHalf )
		{
			rotateCount += Time.deltaTime;

			rotateObject.transform.SetLocalScaleX( Mathf.Lerp( 1f , 0f , rotateCount / rotateTimeHalf ) );
			yield return null;
		}

		rotateObject.transform.SetLocalScaleX( 0f );
		// While the tile is at zero width, it is rebuilt as received and not current, so it
		// switches to the back face unseen.
		Initialize( cityMission , true , false , false );
		rotateCount = 0f;
		while( rotateCount < rotateTimeHalf )
		{
			rotateCount += Time.deltaTime;

			rotateObject.transform.SetLocalScaleX( Mathf.Lerp( 0f , 1f , rotateCount / rotateTimeHalf ) );
			yield return null;
		}
		
		rotateObject.transform.SetLocalScaleX( 1f );

		cityMissionManager.FinishRotate();

		yield break;
	}
}
