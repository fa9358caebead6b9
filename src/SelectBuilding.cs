/*
 * Each frame, reads the static StationaryMove.NowStationaryMove to drive a building-move control
 * panel. While a move is active the panel fades and slides in; otherwise it fades and slides out.
 * The box and reverse buttons are dimmed and lose their colliders when they do not apply, and grid
 * sprites for extension floors pulse. The button handlers pass through to the current move object
 * and do nothing when no move is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectBuilding : MonoBehaviour {
	// 訪問モード
	private bool visitMode;

	[SerializeField]
	private UIPanel panel;
	/// <summary>
	/// Reset to false at the start of every Update, and set true only while the moved object sits
	/// at or below UnderLimit in viewport height.
	/// </summary>
	public static bool ObjectDown = false;
	[SerializeField]
	private Camera camera;
	[SerializeField]
	private UISprite boxSprite;
	[SerializeField]
	private BoxCollider boxSpriteCollider;
	[SerializeField]
	private UISprite reverceSprite;
	[SerializeField]
	private BoxCollider reverceSpriteCollider;
	[SerializeField]
	private GameObject moveParent;
	[SerializeField]
	private GameObject gridContent;
	[SerializeField]
	private SpriteRenderer[] grids;

	private void Awake()
	{
		// Read once here, then used to pick which floor list SaveData returns for grid
		// highlighting.
		this.visitMode = PostManager.VisitMode;
	}

	Vector3 defaultPos;

	/// <summary>
	/// Applied in full when hidden and scaled by (1 - time), so time 0.5 gives an offset of (0,
	/// -100, 0).
	/// </summary>
	static public Vector3 DiffPos = new Vector3( 0f, -200f, 0f );

	const float UnderLimit = 0.4f;
	const float DiffTime = 0.35f;
	float diffTimer;

	const float GridTime = 3f;
	const float GridHalfTime = 1.5f;
	float gridTimer;

	void Start()
	{
		if( panel == null ) {
			return;
		}
		defaultPos = panel.transform.localPosition;
	}

	void Update()
	{
		if( panel == null ) {
			return;
		}

		bool flag = StationaryMove.NowStationaryMove != null;

		ObjectDown = false;
		if( flag && camera != null ) {
			// Viewport y runs from 0 at the bottom to 1 at the top; at 0.4 or lower the panel
			// anchors at Vector3.zero instead of defaultPos.
			ObjectDown = camera.WorldToViewportPoint( StationaryMove.NowStationaryMove.transform.position ).y <= UnderLimit;
		}

		// Ramps up while a move is active and down otherwise, clamped to 0..0.35 s; after 0.175 s,
		// time is 0.5 and alpha is 0.5.
		diffTimer += ( flag ? Time.deltaTime : -Time.deltaTime );
		if( diffTimer < 0f ) {
			diffTimer = 0f;
		} else if( diffTimer > DiffTime ) {
			diffTimer = DiffTime;
		}
		float time = diffTimer / DiffTime;

		panel.transform.localPosition = ( ObjectDown ? Vector3.zero : defaultPos ) + DiffPos * ( 1f - time );
		panel.alpha = time;

		if( boxSprite != null ) {
			if( flag && StationaryMove.NowStationaryMove.furnitureManager != null && StationaryMove.NowStationaryMove.furnitureManager.userItem != null ) {
				if( StationaryMove.NowStationaryMove.furnitureManager.buildingCategory == ORMAccessMst.BuildingCategory.Mistery && StationaryMove.NowStationaryMove.furnitureManager.buildingItem != null && StationaryMove.NowStationaryMove.furnitureManager.buildingItem.createNo > 0 ) {
					boxSprite.alpha = 0.5f;
				} else {
					boxSprite.alpha = StationaryMove.NowStationaryMove.furnitureManager.userItem.use_flag == -6 ? 0.5f : 1f;
				}
			} else {
				boxSprite.alpha = 0.5f;
			}
			if( boxSpriteCollider != null ) {
				// Enabled only at exactly full alpha, so a dimmed button cannot be clicked.
				boxSpriteCollider.enabled = ( boxSprite.alpha == 1f );
			}
		}
		if( reverceSprite != null ) {
			if( flag && StationaryMove.NowStationaryMove.furnitureManager != null ) {
				if( StationaryMove.NowStationaryMove.furnitureManager.mstBuilding != null ) {
					// Reverse is offered only when the master record's reverce value is nonzero.
					reverceSprite.alpha = ( StationaryMove.NowStationaryMove.furnitureManager.mstBuilding.reverce == 0 ? 0.5f : 1f );
				} else {
					reverceSprite.alpha = 0.5f;
				}
			} else {
				reverceSprite.alpha = 0.5f;
			}
			if( reverceSpriteCollider != null ) {
				reverceSpriteCollider.enabled = ( reverceSprite.alpha == 1f );
			}
		}
		if( moveParent != null && StationaryMove.NowStationaryMove == null ) {
			// Only deactivated here, never reactivated by this class.
			moveParent.SetActive( false );
		}
		if( gridContent != null ) {
			bool f = gridContent.gameObject.activeSelf;
			gridContent.gameObject.SetActive( StationaryMove.NowStationaryMove != null );
			if( gridContent.gameObject.activeSelf ) {
				// f holds last frame's state, so the pulse restarts from 0 each time the grid
				// appears.
				if( f != gridContent.gameObject.activeSelf ) {
					gridTimer = 0f;
				}

				gridTimer += Time.deltaTime;
				float gridTime = 1f;
				// Triangle wave with a 3 s period; gridTimer 2.25 gives 1 - 0.75 / 1.5 = 0.5.
				if( gridTimer > GridTime ) {
					gridTimer -= GridTime;
				}
				if( gridTimer <= GridHalfTime ) {
					gridTime = gridTimer / GridHalfTime;
				} else {
					gridTime = 1f - ( gridTimer - GridHalfTime ) / GridHalfTime;
				}
				if( gridTime > 1f ) {
					gridTime = 1f;
				} else if( gridTime < 0f ) {
					gridTime = 0f;
				}

				List<int> floorList = SaveData.instance.GetExtensionFloorList( this.visitMode );
				for( int i = 0, max = grids.Length; i < max; ++i ) {
					if( grids[i] == null ) {
						continue;
					}
					// Grid index i stands for floor i + 1, and it stays invisible unless that
					// floor is in the list.
					grids[i].color = new Color( 1f, 1f, 1f, floorList.IndexOf( i + 1 ) >= 0 ? gridTime : 0f );
				}
			}
		}
	}

	/// <summary>
	/// ボタンイベント：建物移動終了
	/// </summary>
	public void BuildingMoveFinish()
	{
		if( StationaryMove.NowStationaryMove == null ) {
			return;
		}

		StationaryMove.NowStationaryMove.FinishWork();
	}

	/// <summary>
	/// ボタンイベント：建物移動キャンセル
	/// </summary>
	public void BuildingMoveCancel()
	{
		BuindlingMoveCancelCode();
	}

	/// <summary>
	/// ボタンイベント：建物ボックス化
	/// </summary>
	public void BuildingBox()
	{
		if( StationaryMove.NowStationaryMove == null ) {
			return;
		}

		StationaryMove.NowStationaryMove.BoxWork();
	}

	/// <summary>
	/// ボタンイベント：建物裏表反転
	/// </summary>
	public void BuildingReverse()
	{
		if( StationaryMove.NowStationaryMove == null ) {
			return;
		}

		StationaryMove.NowStationaryMove.ReverseWork();
	}

	/// <summary>
	/// Static, so a move can be cancelled without an instance; BuildingMoveCancel calls this too.
	/// </summary>
	public static void BuindlingMoveCancelCode()
	{
		if( StationaryMove.NowStationaryMove == null ) {
			return;
		}

		StationaryMove.NowStationaryMove.CancelWork();
	}
}
