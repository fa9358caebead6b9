/*
 * Animates falling rain by cloning a hidden template drop, moving each clone down at its own speed
 * and destroying it once it passes the bottom. Start hides the template and seeds ten drops.
 * Update moves the drops, then spawns at most one new drop per frame once the timer reaches the
 * interval. OnDisable destroys every live clone and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 雨
/// </summary>
public class Rain : MonoBehaviour
{
	[SerializeField]
	private RainDrop dropBase;
	private const int DefaultCreateNum = 10;
	private const float RangeX = 700f;
	private const float RangeY = 100f;
	private const float CreateTime = 0.02f;
	private float createTime;
	[SerializeField]
	//降ってくる雨オブジェクトを保持する
	private List<RainDrop> rainDropList = new List<RainDrop>();
	private float timer; //生成間隔時間を計測する
	private float DropSpeed = 250f; //降る速さ
	private float DropSpeedRange = 300f;
	private Vector3 pos;

	//--------------------------------------------------------------------------
	//開始
	//--------------------------------------------------------------------------
	void Start()
	{
		createTime = CreateTime;
		timer = 0f;
		// The template stays inactive so that only clones fall; Copy activates each clone it
		// makes.
		dropBase.gameObject.SetActive(false);

		for (int i = 0,max = DefaultCreateNum;i < max; i++)
		{
			Copy();
		}
	}

	//--------------------------------------------------------------------------
	//終了
	//--------------------------------------------------------------------------
	void OnDisable()
	{
		for (int i = 0, max = rainDropList.Count; i < max; i++)
		{
			if (rainDropList[i] == null) continue;
			Destroy(rainDropList[i].gameObject);
		}

		rainDropList.Clear();
	}

	//--------------------------------------------------------------------------
	//更新
	//--------------------------------------------------------------------------
	void Update()
	{
		//雨オブジェクトの移動処理
		for (int i = rainDropList.Count - 1; i >= 0; i--)
		{
			// The loop runs from the end so that RemoveAt can drop an entry without skipping the
			// next one.
			if (rainDropList[i] == null) continue;

			//下に移動して削除
			rainDropList[i].transform.localPosition += Vector3.down * rainDropList[i].speed * Time.deltaTime;

			// A local y below -250 counts as past the bottom.
			if (rainDropList[i].transform.localPosition.y < -250f)
			{
				Destroy(rainDropList[i].gameObject);
				rainDropList.RemoveAt(i);
			}				
		}

		timer += Time.deltaTime;
		// Only one drop spawns per frame. At 60 fps a frame lasts about 0.0167 s, so the 0.02 s
		// interval yields a drop every second frame.
		if (timer >= createTime)
		{
			Copy();
			timer = 0f;
		}
	}
	
	//--------------------------------------------------------------------------
	//雨を降らせる
	//--------------------------------------------------------------------------
	private void Copy()
	{
		RainDrop newObject = null;

		//複製
		newObject = Instantiate(dropBase);
		newObject.transform.parent = dropBase.transform.parent;
		newObject.transform.localScale = dropBase.transform.localScale;
		newObject.transform.localEulerAngles = dropBase.transform.localEulerAngles;

		//複製したデータのポジションを変更、ランダムで
		pos = dropBase.transform.localPosition;
		// x spans -350 to 350 around the parent, and y is raised by 0 to 100 above the template.
		pos.x = (Random.value * RangeX) - 350f;
		pos.y += Random.value * RangeY;

		newObject.transform.localPosition = pos;				
		newObject.transform.localScale *= Random.Range(0.5f,1.0f);
		// Speed falls between 250 and 550 units per second.
		newObject.speed = DropSpeed + (Random.value * DropSpeedRange);
		newObject.gameObject.SetActive(true);

		//生成したオブジェクトをリストに格納
		rainDropList.Add(newObject);
	}
}
