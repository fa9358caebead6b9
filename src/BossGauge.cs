/*
 * Holds two sprite references for a gauge; Start and Update are empty.
 */
using UnityEngine;

public class BossGauge : MonoBehaviour
{
	public UISprite face;

	public UISprite gauge;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
