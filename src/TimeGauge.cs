/*
 * Runs a countdown gauge: unless stopped, or when no stage manager is set, restTime drops by speed
 * per smoothed second and is clamped to 0..maxTime. The fill sprite eases toward restTime/maxTime.
 * AddTime raises restTime and shows a fading "+N" label.
 */
using UnityEngine;

public class TimeGauge : MonoBehaviour 
{
	[HideInInspector] public StageModeManager stageModeManager = null;

	[HideInInspector] public float restTime;	//残り時間
	public float maxTime = 100.0f;				//制限時間
	public float speed = 0.01f;
	public  bool stop = false;

	public GameObject timeLogoPrefab;
	public GameObject bgPrefab;
	
	public UISprite timeGaugeSprite;
	private const float TimeGaugeSpeed = 0.033333335f;

	public UILabel addTimeLabel;
	public UILabel restTimeLabel;
	public float labelFadeSpeed = 0.5f;
	
	private float addTimeLabelAlpha = 0.0f;
	private float addTime = 0.0f;

	
	private Vector3 gaugeScl;

	private bool addTimeFlag = false;  
	
	void OnEnable()
	{
		Init();	
	}		
	
	public void Init()
	{
		restTime = maxTime;
	} 
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		float beforeTime = restTime;

		if( !stop && stageModeManager != null && !stageModeManager.TimeGaugeStop() )
			restTime -= speed * Time.smoothDeltaTime;
		
		if( restTime < 0.0f )
			restTime = 0.0f;

		if( restTime > maxTime )
			restTime = maxTime;

		// Fires once when crossing 5 seconds downward, e.g. 5.02 to 4.99; frames already at or
		// below 5 do not retrigger.
		if(beforeTime > 5.0f && restTime <= 5.0f)
			SoundManager.PlaySE("TimeCountDown", true);

		if(addTimeLabelAlpha > 0.0f)
		{
			addTimeLabelAlpha -= labelFadeSpeed * Time.deltaTime;
			addTimeLabel.color = new Color (1,1,1, addTimeLabelAlpha);
		}
		else
		{
			addTimeLabelAlpha = 0.0f;
			addTimeLabel.text = string.Empty;
			addTime = 0;
		}
		
		
		// A zero or negative maxTime is replaced by a tiny value to avoid dividing by zero.
		float interpolate = restTime / (maxTime > 0.0f ? maxTime : 0.00001f);
		
		if (timeGaugeSprite.fillAmount > interpolate) 
		{
			// Moves at most a thirtieth of the full gauge per frame, then snaps so it never
			// overshoots.
			timeGaugeSprite.fillAmount -= TimeGaugeSpeed;
			
			if (timeGaugeSprite.fillAmount < interpolate) 
				timeGaugeSprite.fillAmount = interpolate;
		} 
		else if (timeGaugeSprite.fillAmount < interpolate) 
		{
			timeGaugeSprite.fillAmount += TimeGaugeSpeed;
			
			if (timeGaugeSprite.fillAmount > interpolate) 
				timeGaugeSprite.fillAmount = interpolate;
		}
		
		// Rounds up, so 0.2 seconds left shows 1.
		restTimeLabel.text = string.Empty + (int)Mathf.Ceil(restTime);
				
		
	}


	public void AddTime(float time,bool continueFlag)
	{	
		// Adds nothing unless continueFlag or addTimeFlag is true; amounts under one second are
		// also ignored.
		if(!addTimeFlag && !continueFlag){
			return;
		}
		
		if(time >= 1)
		{
			addTime  = time;
			// Any excess over maxTime is trimmed by the next Update's clamp.
			restTime += time;
			
			if(addTimeLabel != null){
				addTimeLabel.text = "+" + ((int)addTime).ToString();
				addTimeLabel.color = new Color (1,1,1, addTimeLabelAlpha);
			}
			
			// Restarts the fade that Update runs down by labelFadeSpeed per second, clearing the
			// label at zero.
			addTimeLabelAlpha = 1f;
		}
		
		
	}
}
