/*
 * Active only when ads are enabled for the linked AdController and visit mode is off. It flips a
 * random cat (1–5, since the int upper bound is exclusive) between sprites _4 and _5 every 0.75 s,
 * and the cycle restarts after 1.5 s.
 */
using UnityEngine;
using Cross.Android.Ad;

public class ChangeCat : MonoBehaviour
{
	int		catnum;
	float	timer = 0;
	public	UISprite	cat;
	public	AdController	ad;

	// Use this for initialization
	void Start ()
	{
		catnum = Random.Range ( 1, 6 );
		gameObject.SetActive ( AdManager.AdEnabled ( ad.adSetting ) && !VisitManager.VisitMode );
	}
	
	// Update is called once per frame
	void Update ()
	{
		timer	+= Time.deltaTime;
		if ( timer > 0.75f ) {
			if ( timer > 1.5f ) {
				timer = 0;
			}
			cat.spriteName = "ad_cat" + catnum + "_5";
		} else {
			cat.spriteName = "ad_cat" + catnum + "_4";
		}
	}
}
