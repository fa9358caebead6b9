/*
 * Caches the child sprite renderers of a furniture object, switches between its time-state display
 * objects, and passes calls on to an assigned FurnitureManager. The cache is rebuilt on Reset or
 * when the set toggle is ticked in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class FurnitureAnimation : MonoBehaviour {

	[SerializeField]
	FurnitureManager furnitureManager;

    [SerializeField]
    bool set;

    [SerializeField]
    GameObject noneTimeObject;

    [SerializeField]
    GameObject restTimeObject;

    [SerializeField]
    GameObject maxTimeObject;

	/// <summary>
	/// Holds every child SpriteRenderer, inactive ones included.
	/// </summary>
	public List<SpriteRenderer>         spriteRendererList = new List<SpriteRenderer>();
    
    void Reset()
    {
        spriteRendererList = new List<SpriteRenderer>();
        spriteRendererList.AddRange( GetComponentsInChildren<SpriteRenderer>(true) );
    }

    void OnValidate()
    {
        Init();
    }

    void Init()
    {
        if (set)
        {
            // Clearing the flag first makes set a one-shot inspector button: each tick rebuilds
            // the list once.
            set = false;
            spriteRendererList = new List<SpriteRenderer>();
            spriteRendererList.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
        }
    }

    /// <summary>
    /// The rest object always takes the opposite state, so true shows the max object and hides the
    /// rest object. Unassigned objects are skipped.
    /// </summary>
    public void SetMaxTimeObject(bool active)
    {
        if (maxTimeObject != null)
        {
            maxTimeObject.SetActive(active);
        }

        if (restTimeObject != null)
        {
            restTimeObject.SetActive(!active);
        }
    }


    /// <summary>
    /// Same pairing as SetMaxTimeObject: true shows the none object and hides the rest object.
    /// </summary>
    public void SetNoneTimeObject(bool active)
    {
        if (noneTimeObject != null)
        {
            noneTimeObject.SetActive(active);
        }

        if (restTimeObject != null)
        {
            restTimeObject.SetActive(!active);
        }
    }


    public void FurnitureActiveTrue()
    {
		if ( furnitureManager != null )
		{
			furnitureManager.parentActive = true;
		}
	}

	/// <summary>
	/// Does nothing when no manager is assigned.
	/// </summary>
	public void AnimationEnd()
    {
		if ( furnitureManager != null )
		{
			furnitureManager.AnimationEnd();
		}
	}

}
