/*
 * Toggles a city menu panel and keeps its baby room entry in step with game state: clicking flips
 * the open flag, swaps the button objects and, on opening, refreshes the showroom and baby room
 * notices. Each frame, a locked room's cover is rechecked against the level, while an unlocked
 * room shows a timer or finish label in place of its name.
 */
using UnityEngine;

public class CityMenuWindow : MonoBehaviour {

	[SerializeField] MessageWindow menuWindow;

	[SerializeField]
	private GameObject
		openObject,
		closeObject;


	[SerializeField] private GameObject babyroomCover;
	[SerializeField] private BoxCollider babyroomCollider;
	[SerializeField] private GameObject babyroomNameObject;
	[SerializeField] private UILabel babyroomTimeLabel;

	void Start() {
		// Switching the window on and then off leaves it hidden after it has been activated once.
		menuWindow.window.SetActive( true );
		menuWindow.window.SetActive( false );
	}

	public void ClickButton() {
		menuWindow.openFlag = !menuWindow.openFlag;

		//開くかどうかで有効化する物を変える
		openObject.SetActive( !menuWindow.openFlag );
		closeObject.SetActive( menuWindow.openFlag );

		if( menuWindow.openFlag == true ) {
			Initialize();
		}
	}


	public void Initialize() {
		//ショールームの通知
		UINotice.SetNotice( UINoticeType.Showroom, ShowroomManager.OldShowroomDatetime < ShowroomManager.NowShowroomDatetime );

		//ベビールームの解禁・通知
		babyroomCover.SetActive( !BabyroomManager.CheckLevel );
		// The collider is enabled only while the cover is hidden, so a locked room can't be
		// clicked.
		babyroomCollider.enabled = !babyroomCover.activeSelf;
		UINotice.SetNotice( UINoticeType.Babyroom, (BabyroomManager.Initial && !babyroomCover.activeSelf) );
	}

	void Update() {
		if( babyroomCover != null ) {
			if( babyroomCover.activeSelf == true ) {
				babyroomCover.SetActive( !BabyroomManager.CheckLevel );
				babyroomCollider.enabled = !babyroomCover.activeSelf;
			} else {
				string	str = string.Empty;

				if( SaveData.instance.data.babyCareFinish ) {
					str = "Finish!";
				} else if( SaveData.instance.data.babyRestTime > 0f ) {
					str = SaveData.TimeConvertToString( (int)SaveData.instance.data.babyRestTime );
				}

				// The string stays empty when care isn't finished and no rest time remains, which
				// hides the label and shows the name.
				bool	active = !string.IsNullOrEmpty( str );

				babyroomTimeLabel.text = str;
				babyroomTimeLabel.gameObject.SetActive( active );

				babyroomNameObject.gameObject.SetActive( !active );
			}
		}
	}
}
