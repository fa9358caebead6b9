/*
 * Starts or skips animations. OnActiveAll enables the TweenPosition, TweenScale and UILabel
 * components on this object and plays particle systems on its descendants. OnActiveTweenAll calls
 * OnActiveAll on TweenManagers found below this object. The static skip methods set position and
 * scale tween durations to 0 across a subtree. Each recursive helper handles a child's whole
 * subtree before the child itself.
 */
using UnityEngine;

public class TweenManager : MonoBehaviour
{
	#region ## Method ##
	public void OnActiveAll()
	{
		OnActivePosition();
		OnActiveScale();
		OnActiveLabel();

		// Only descendants' particle systems are played, not one on this object.
		OnActiveParticleAllPlay();
	}

	public void OnActivePosition()
	{
		TweenPosition[] scripts = GetComponents<TweenPosition>();
		if (scripts != null)
		{
			for (int i_scrit = 0; i_scrit < scripts.Length; i_scrit++)
			{
				if (scripts[i_scrit] != null)
				{
					scripts[i_scrit].enabled = true;
				}
			}
		}
	}

	public void OnActiveScale()
	{
		TweenScale[] scripts = GetComponents<TweenScale>();
		if (scripts != null)
		{
			for (int i_scrit = 0; i_scrit < scripts.Length; i_scrit++)
			{
				if (scripts[i_scrit] != null)
				{
					scripts[i_scrit].enabled = true;
				}
			}
		}
	}

	public void OnActiveLabel()
	{
		UILabel[] scripts = GetComponents<UILabel>();
		if (scripts != null)
		{
			for (int i_scrit = 0; i_scrit < scripts.Length; i_scrit++)
			{
				if (scripts[i_scrit] != null)
				{
					scripts[i_scrit].enabled = true;
				}
			}
		}
	}

	public void OnActiveParticleAllPlay()
	{
		OnActiveParticleAllPlayRoop(gameObject);
	}

	public void OnActiveParticleAllPlayRoop( GameObject gameObject )
	{
		// Depth first, so a grandchild's particles start before its parent's particles.
		for (int i_child = 0; i_child < gameObject.transform.childCount; i_child++)
		{
			Transform childTrans = gameObject.transform.GetChild(i_child);
			if (childTrans != null)
			{
				OnActiveParticleAllPlayRoop(childTrans.gameObject);

				if( childTrans.GetComponent<ParticleSystem>() != null )
				{
					childTrans.GetComponent<ParticleSystem>().Play();
				}
			}
		}
	}

	public void OnActiveTweenAll()
	{
		OnActiveTweenAllRoop(gameObject);
	}

	public void OnActiveTweenAllRoop(GameObject gameObject)
	{
		for (int i_child = 0; i_child < gameObject.transform.childCount; i_child++)
		{
			Transform childTrans = gameObject.transform.GetChild(i_child);
			if (childTrans != null)
			{
				OnActiveTweenAllRoop(childTrans.gameObject);

				// This object's own TweenManager is not called here, only those on descendants.
				TweenManager tweenManager = childTrans.GetComponent<TweenManager>();
				if (tweenManager != null)
				{
					tweenManager.OnActiveAll();
				}
			}
		}
	}

	public static void TweenSkipAll( GameObject gameObject )
	{
		TweenSkipAllRoop(gameObject);
	}

	public static void TweenSkipAllRoop(GameObject gameObject)
	{
		for (int i_child = 0; i_child < gameObject.transform.childCount; i_child++)
		{
			Transform childTrans = gameObject.transform.GetChild(i_child);
			if (childTrans != null)
			{
				TweenSkipAllRoop(childTrans.gameObject);

				// Position is skipped before scale, and only on children, never on the object
				// passed to TweenSkipAll.
				PositionSkip(childTrans);
				ScaleSkip(childTrans);
			}
		}
	}

	public static void ScaleSkip( Transform transform )
	{
		if (transform == null) return;

		TweenScale tweenScale = transform.GetComponent<TweenScale>();
		if (tweenScale == null) return;
		// Only the duration changes; the tween's other settings are left as they are.
		tweenScale.duration = 0;
	}

	public static void PositionSkip(Transform transform)
	{
		if (transform == null) return;

		TweenPosition tweenPosition = transform.GetComponent<TweenPosition>();
		if (tweenPosition == null) return;
		tweenPosition.duration = 0;
	}
	#endregion
}
