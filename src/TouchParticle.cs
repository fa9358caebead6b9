/*
 * Draws a touch effect, but only while the active scene is StageSelect000. A single-finger touch
 * start moves the effect to the touch's world position, restarts a scale tween and the main
 * particle, and while a finger stays down a pool of particleBase copies is replayed at the touch
 * point in turn. Start builds the pool of ParticleMax systems by cloning particleBase under the
 * same parent. With no touch, activeFalse stays active only while some particle is still playing;
 * EndTween clears the sprite's alpha.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TouchParticle : MonoBehaviour
{
	public Camera touchCamera;
	public GameObject activeFalse;
	public GameObject move;
	public UISprite sprite;
	public TweenScale tweenScale;
	public ParticleSystem particle;
	public ParticleSystem particleBase;

	private List<ParticleSystem> particleList = new List<ParticleSystem>();
	private Vector3 touchPos;
	private bool touchFlag = false;
	private bool touchDownFlag = false;

	private float timer = 0.0f;
	private float particleChangeTime = 0.0f;
	private int index = 0;
	private const int ParticleMax = 20;
    private Touch touch;

	private void Start()
	{
		ParticleSystem tmp = null;
		particleList.Clear();
		particleBase.gameObject.SetActive(true);
		particleList.Add(particleBase);
		particleBase.name = "Particle_" + 0;
		// Spreads the pool over one lifetime: a 1-second start lifetime gives an interval of 0.05
		// s, so each copy is reused about when its last run ends.
		particleChangeTime = particleBase.startLifetime / ParticleMax;
		for (int i = 1; i < ParticleMax; i++)
		{
			tmp = Instantiate(particleBase);
			tmp.name = "Particle_" + i;
			tmp.transform.parent = particleBase.transform.parent;
			tmp.transform.localPosition = particleBase.transform.localPosition;
			tmp.transform.localScale = particleBase.transform.localScale;
			tmp.transform.localEulerAngles = particleBase.transform.localEulerAngles;
			particleList.Add(tmp);
		}
	}

	private void Update()
	{
        if (SceneManager.GetActiveScene().name != "StageSelect000"){
            return;
        }

		touchFlag = false;
        touchDownFlag = false;
		if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            touchFlag = true;
			touchPos = touch.position;
			// Only a single-finger Began starts the main effect; a multi-finger touch still counts
			// as held.
			if (Input.touchCount == 1 && touch.phase == TouchPhase.Began)
            {
                touchDownFlag = true;
            }
        }

		if (touchFlag == true || touchDownFlag == true){
			// The screen position is converted once per frame before it is used for the move
			// target and the pool copies.
			touchPos = touchCamera.ScreenToWorldPoint(touchPos);
		}else{
			bool isFlag = particle.isPlaying;
			for (int i = 0, count = particleList.Count; i < count; i++)
			{
				if (particleList[i] == null)
				{
					continue;
				}

				if (particleList[i].isPlaying == true)
				{
					isFlag = true;
					break;
				}
			}
			activeFalse.SetActive(isFlag);
		}

		if(touchDownFlag == true){
			move.transform.position = touchPos;
			activeFalse.SetActive(true);
			sprite.alpha = 0.75f;
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
			particle.Clear();
			particle.Play();
		}
		
		// Pool copies start only after the main particle has run half its lifetime, and index
		// cycles from 0 to the pool size minus one.
		if (touchFlag && particle.time >= particle.startLifetime / 2 && particleList.Count > 0)
		{
			timer += Time.deltaTime;
			if (timer >= particleChangeTime)
			{
				timer = 0.0f;
				if (particleList.Count > index && particleList[index] != null)
				{
					particleList[index].transform.position = touchPos;
					particleList[index].Clear();
					particleList[index].Play();
				}
				index++;
				if (index >= particleList.Count)
				{
					index = 0;
				}
			}
		}
	}
	
	public void EndTween()
	{
		sprite.alpha = 0.0f;
	}
}
