/*
 * Cycles a UISprite through a list of sprite names. Each entry's changeTime is how long to wait
 * before moving on to the next entry.
 */
using UnityEngine;

public class SpriteChangeAnimation : MonoBehaviour
{
	#region ## Member variable ##
	[System.Serializable]
	public class ChangeSprite
	{
		public float changeTime;
		public string changeSpriteName;
	}

	public ChangeSprite[] changeList;
	public UISprite changeSprite;

	float timer;
	int num;
	#endregion

	#region ## Method ##
	void Update()
	{
		timer += Time.deltaTime;

		if (changeList[num].changeTime <= timer)
		{
			// Resetting to 0 drops any overshoot past changeTime.
			timer = 0;
			num++;

			if (changeList.Length <= num)
			{
				num = 0;
			}

			changeSprite.spriteName = changeList[num].changeSpriteName;
		}
	}
	#endregion
}
