/*
 * Draws up to five life hearts that track the saved chance points and plays two animations. One
 * sends a copy of the top heart flying to a target, then calls a caller-chosen method by name. The
 * other slides purchased hearts up into place. PlayAnimation must run before PlayParticle, because
 * iTween's completion callback reaches PlayParticle only after PlayAnimation has stored the clone
 * and the callback target. Purchase animations are started through the static BuyHeartAnimeFlag,
 * which any code can raise and which the next Update here consumes. HeartAnimeNum counts purchased
 * hearts still moving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Heart : MonoBehaviour
{
	private void Start()
	{
		// Clones heartBase and heartFrame five times, giving each clone the template's parent and
		// local transform; only the last frame clone stays referenced in heartFrameTemp.
		for (int i = 0; i < 5; i++)
		{
			this.heartList.Add(UnityEngine.Object.Instantiate<UISprite>(this.heartBase));
			this.heartFrameTemp = UnityEngine.Object.Instantiate<UISprite>(this.heartFrame);
			this.pos = this.heartBase.transform.localPosition;
			this.heartList[i].transform.parent = this.heartBase.transform.parent;
			this.heartList[i].transform.localScale = this.heartBase.transform.localScale;
			this.heartList[i].transform.localRotation = this.heartBase.transform.localRotation;
			this.heartList[i].transform.localPosition = this.pos;
			this.heartList[i].name = "heart_" + (i + 1);
			this.heartFrameTemp.transform.parent = this.heartBase.transform.parent;
			this.heartFrameTemp.transform.localScale = this.heartBase.transform.localScale;
			this.heartFrameTemp.transform.localRotation = this.heartBase.transform.localRotation;
			this.heartFrameTemp.transform.localPosition = this.pos;
			this.heartFrameTemp.name = "heart_frame_" + (i + 1);
			// Heart i shows only when chancePoint is at least i+1, so with chancePoint 3 hearts 0
			// to 2 show and 3 and 4 are hidden.
			if (SaveData.instance.data.chancePoint < i + 1)
			{
				this.heartList[i].gameObject.SetActive(false);
			}
		}
		// The templates are hidden after cloning so only the five clones remain visible.
		this.heartBase.gameObject.SetActive(false);
		this.heartFrame.gameObject.SetActive(false);
		this.InitBuyHeart();
	}

	public void Free()
	{
		this.free = true;
	}

	private void Update()
	{
		if (SaveData.instance != null && SaveData.instance.data != null)
		{
			// A running stage-free timer counts as free play in the same way as a Free() call.
			this.stageFree = (SaveData.instance.data.stageFreeTimer > 0f);
		}
		// The show and hide rule from Start is applied again every frame, so the hearts follow
		// chance points spent or regained elsewhere.
		for (int i = 0; i < 5; i++)
		{
			if (SaveData.instance.data.chancePoint < i + 1)
			{
				this.heartList[i].gameObject.SetActive(false);
			}
			else
			{
				this.heartList[i].gameObject.SetActive(true);
				// heartFree takes the x of the last visible heart, when heartFree is assigned.
				if (this.heartFree != null)
				{
					this.pos = this.heartFree.transform.localPosition;
					this.pos.x = this.heartList[i].transform.localPosition.x;
					this.heartFree.transform.localPosition = this.pos;
				}
			}
		}
		// In free play the first heart is forced visible, even at zero chance points, so there is
		// always a heart to animate.
		if (this.free || this.stageFree)
		{
			this.heartList[0].gameObject.SetActive(true);
		}
		if (this.heartFree != null)
		{
			this.heartFree.gameObject.SetActive(this.free || this.stageFree);
		}
		this.UpdateBuyHeart();
	}

	public void PlayAnimation(GameObject targetObject, string targetFunc, GameObject fallTarget, bool free)
	{
		this.targetObject = targetObject;
		this.targetFunc = targetFunc;
		this.fallTarget = fallTarget;
		if (!this.animeFilter.activeSelf)
		{
			this.animeFilter.SetActive(true);
		}
		// The index of the top visible heart is chancePoint minus one, clamped to the list:
		// chancePoint 0 gives 0 and chancePoint 7 gives 4.
		int num = SaveData.instance.data.chancePoint - 1;
		if (num < 0)
		{
			num = 0;
		}
		else if (num >= this.heartList.Count)
		{
			num = this.heartList.Count - 1;
		}
		this.moveHeart = UnityEngine.Object.Instantiate<UISprite>(this.heartList[num]);
		this.moveHeart.transform.parent = this.heartList[num].transform.parent;
		this.moveHeart.transform.localScale = this.heartList[num].transform.localScale;
		this.moveHeart.transform.localRotation = this.heartList[num].transform.localRotation;
		this.moveHeart.transform.localPosition = this.heartList[num].transform.localPosition;
		this.moveHeart.name = "heart_" + (num + 1) + "_copy";
		this.moveHeart.gameObject.SetActive(true);
		// With free play the clone switches to the life_0 sprite and the original heart stays.
		// Otherwise the original is made transparent, so the heart appears to leave its slot.
		if (free || this.stageFree)
		{
			this.moveHeart.spriteName = "life_0";
		}
		else
		{
			this.heartList[num].alpha = 0f;
		}
		this.pos = this.moveHeart.transform.localPosition;
		this.pos.z = -500f;
		this.heartLoopParticle.transform.localPosition = this.pos;
		// The looping particle is parented to the clone so it follows the clone during the flight.
		this.heartLoopParticle.transform.parent = this.moveHeart.transform;
		this.heartLoopParticle.Play();
		this.moveHeart.depth = 30;
		// Flies the clone to fallTarget's world x and y over 1.25 seconds, then iTween calls
		// PlayParticle on this object; the clone also triples in scale over the same time.
		iTween.MoveTo(this.moveHeart.gameObject, iTween.Hash(new object[]
		{
			"x",
			fallTarget.transform.position.x,
			"y",
			fallTarget.transform.position.y,
			"time",
			1.25f,
			"oncomplete",
			"PlayParticle",
			"oncompletetarget",
			base.gameObject,
			"easetype",
			iTween.EaseType.easeInOutCubic
		}));
		iTween.ScaleTo(this.moveHeart.gameObject, iTween.Hash(new object[]
		{
			"x",
			this.moveHeart.transform.localScale.x * 3f,
			"y",
			this.moveHeart.transform.localScale.y * 3f,
			"z",
			this.moveHeart.transform.localScale.z * 3f,
			"time",
			1.25f,
			"easetype",
			iTween.EaseType.easeInCubic
		}));
	}

	public void PlayParticle()
	{
		this.StartParticle(this.moveHeart.gameObject);
		SoundManager.PlaySE("HeartSound", -1f, -1f, -1);
		// The stored callback fires when the 0.3-second spin ends, while the 1.5-second shrink to
		// zero is still running.
		iTween.RotateTo(this.moveHeart.gameObject, iTween.Hash(new object[]
		{
			"z",
			720,
			"time",
			0.3f,
			"oncomplete",
			this.targetFunc,
			"oncompletetarget",
			this.targetObject
		}));
		iTween.ScaleTo(this.moveHeart.gameObject, iTween.Hash(new object[]
		{
			"x",
			0,
			"y",
			0,
			"z",
			0,
			"time",
			1.5f
		}));
	}

	private void StartParticle(GameObject target)
	{
		// The burst particle is moved under the target's parent and placed at its position with z
		// -500, so it draws at the heart's spot.
		this.heartParticle.transform.parent = target.transform.parent;
		this.pos = target.transform.localPosition;
		this.pos.z = -500f;
		this.heartParticle.transform.localPosition = this.pos;
		this.heartParticle.Play();
	}

	public static bool BuyHeartAnimeFlag
	{
		get
		{
			return Heart.buyHeartAnimeFlag;
		}
		set
		{
			// Raising the flag has an effect only in the Cage and StageSelect000 scenes; lowering
			// it always clears it.
			if (value)
			{
				bool flag = SceneManager.GetActiveScene().name == "Cage" || SceneManager.GetActiveScene().name == "StageSelect000";
				if (flag)
				{
					Heart.buyHeartAnimeFlag = true;
				}
			}
			else
			{
				Heart.buyHeartAnimeFlag = false;
			}
		}
	}

	private void InitBuyHeart()
	{
		// Resets the moving-heart counter and hides every purchase heart until a purchase
		// animation shows it.
		Heart.HeartAnimeNum = 0;
		int i = 0;
		int count = this.buyHeartList.Count;
		while (i < count)
		{
			if (!(this.buyHeartList[i] == null))
			{
				this.buyHeartList[i].gameObject.SetActive(false);
			}
			i++;
		}
	}

	private void UpdateBuyHeart()
	{
		// The flag is cleared before the animation starts, so one raise plays exactly one
		// animation.
		if (Heart.BuyHeartAnimeFlag)
		{
			Heart.BuyHeartAnimeFlag = false;
			this.BuyHeartAnime();
		}
	}

	private void BuyHeartAnime()
	{
		// The count of hearts to animate comes from the addNum of item 1 in
		// BuyDiamondButton.itemList.
		int addNum = BuyDiamondButton.itemList[1].addNum;
		Heart.HeartAnimeNum = addNum;
		int i = 0;
		int num = addNum;
		while (i < num)
		{
			// Indexes past the end of buyHeartList are skipped, so at most buyHeartList.Count
			// hearts move.
			if (this.buyHeartList.Count > i)
			{
				if (!(this.buyHeartList[i] == null))
				{
					this.buyHeartList[i].gameObject.SetActive(true);
					this.pos = this.heartBase.transform.localPosition;
					// Heart i starts (i+1) heart heights below the base and rises to local y 0
					// after a 0.2 s × i delay; for i = 2 it starts three heights down and waits
					// 0.4 seconds.
					this.pos.y -= this.heartBase.height * (i + 1);
					this.buyHeartList[i].gameObject.transform.localPosition = this.pos;
					iTween.MoveTo(this.buyHeartList[i].gameObject, iTween.Hash(new object[]
					{
						"y",
						0f,
						"islocal",
						true,
						"time",
						0.5f,
						"delay",
						(float)i * 0.2f,
						"easetype",
						iTween.EaseType.easeInCirc,
						"oncomplete",
						"PlaySound",
						"oncompletetarget",
						base.gameObject
					}));
				}
			}
			i++;
		}
	}

	private void PlaySound()
	{
		SoundManager.PlaySE("HeartSound", -1f, -1f, -1);
		// Clearing before Play restarts the burst when several purchase hearts land close
		// together.
		this.buyHeartParticle.Clear();
		this.buyHeartParticle.Play();
		// Each landing heart lowers the counter, and the counter is held at zero rather than going
		// negative.
		Heart.HeartAnimeNum--;
		if (Heart.HeartAnimeNum <= 0)
		{
			Heart.HeartAnimeNum = 0;
		}
	}

	private List<UISprite> heartList = new List<UISprite>();

	public GameObject animeFilter;

	public UISprite heartBase;

	public UISprite heartFrame;

	public UISprite heartFree;

	private GameObject fallTarget;

	public ParticleSystem heartParticle;

	public ParticleSystem heartLoopParticle;

	private Vector3 pos;

	private UISprite heartFrameTemp;

	private UISprite moveHeart;

	public bool free;

	public bool stageFree;

	private GameObject targetObject;

	private string targetFunc;

	[SerializeField]
	private List<UISprite> buyHeartList = new List<UISprite>();

	[SerializeField]
	private ParticleSystem buyHeartParticle;

	private static bool buyHeartAnimeFlag;

	public static int HeartAnimeNum = 0;
}
