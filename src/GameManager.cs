/*
 * Runs one stage scene. On start it sets up the result and stage labels and registers a
 * block-release callback that adds combo-scaled score, plays the combo effect and opens
 * score-locked doors. Each frame it reads Escape to close help, close the menu, or open the menu
 * and pause. Stop and StopFinish are a pair: Stop saves the time gauge's stop state and StopFinish
 * restores it.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public BlockManager blockManager;
	public ResultWindow resultWindow;
	public UISprite resultLogo;
	public UILabel stageNoLabel;
	public UILabel stageNoLabel2;
	public MessageWindow menuWindow;
	public HelpManager helpManager;
	bool timeStopTemp;
	public TimeGauge timeGauge;
	public float timeBonus = 0.175f;
	public UILabel timeInfLabel;

	public Score score;
	public Effect effect;

	[HideInInspector]
	public bool resultFlag;
	/// <summary>
	/// After an Escape press, or while the menu's end filter is active, further Escape input is
	/// ignored for SkipFrame frames.
	/// </summary>
	int skipFrame = 0;
	const int SkipFrame = 5;

	private void Start(){
		InitWindow();

		InitBlockReleaseBonus();
		
		MainManager.instance.OpenInformationDialog( 1);
	}

	protected void Init()
	{
		InitBlockManager();
		InitWindow();
	}

	protected void Update()
	{
		UpdateMenuWindow();
	}

	/// <summary>
	/// = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = *
	/// Init
	/// = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = * = *
	/// </summary>
	void InitBlockManager()
	{
		blockManager.Init();
	}

	void InitWindow()
	{
		resultWindow.InitOpenAnimation();

		resultLogo.gameObject.SetActive( true );
		resultLogo.alpha = 0.0f;

		if( StageModeManager.BattleFlag || StageModeManager.GuildFlag)
		{
			stageNoLabel.text = "";
		}else if( StageData.EndlessEventFlag )
		{
			stageNoLabel.text = "Event";
		}else {
			stageNoLabel.text = "Stage" + WorldManager.GetStageNumber();
			stageNoLabel2.text = "Stage " + WorldManager.GetStageNumber();
		}
	}

	protected void Stop(){
		// In battle mode, opening the menu does not pause blocks or the time gauge.
		if(StageModeManager.BattleFlag){
			return;	
		}
		blockManager.stopFlag = true;
		// The earlier gauge state is kept so that StopFinish does not restart a gauge that was
		// already stopped before the menu opened.
		timeStopTemp = timeGauge.stop;
		timeGauge.stop = true;
	}

	protected void StopFinish(){
		blockManager.stopFlag = false;
		timeGauge.stop = timeStopTemp;
	}

	void InitBlockReleaseBonus()
	{
		// Removing before adding keeps a single registration if this method runs more than once.
		blockManager.blockReleaseFuncs.Remove(BlockReleaseBonus);
		blockManager.blockReleaseFuncs.Add(BlockReleaseBonus);
		score.currentValue = 0;
		timeGauge.stop = true;
	}
	
	void BlockReleaseBonus()
	{
		// For example, a releaseScore of 100 with a comboCount of 3 adds 300.
		score.currentValue += blockManager.releaseScore * blockManager.comboCount;
		if(!StageModeManager.BattleFlag){
			effect.TweenEffect(blockManager.comboCount);
		}
		// The running total is passed so that score-type lock doors can open once it is high
		// enough.
		blockManager.BreakDoor( null,score.currentValue, LockDoor.LockType.Score );
	}

	void UpdateMenuWindow()
	{
		if( menuWindow.endMyFillter != null && menuWindow.endMyFillter.activeSelf ){
			skipFrame = SkipFrame;
			return;	
		}

		if( skipFrame>0){
			skipFrame--;
			return;	
		}
		if( Input.GetKeyDown( KeyCode.Escape))
		{
			skipFrame = SkipFrame;
			// Escape does nothing once results are showing. Otherwise it first closes an open help
			// page, then an open menu. Only when neither is open does it open the menu and pause.
			if(!resultWindow.gameObject.activeSelf && !resultFlag)
			{
				if( helpManager != null && helpManager.helpPaper != null && helpManager.helpPaper.activeSelf ){
					helpManager.EndPaper();	
				}else if( menuWindow.openFlag ){
					menuWindow.Close();
				}else if(!blockManager.stopFlag){
					menuWindow.Open();
					Stop();
				}
			}
		}
	}
}
