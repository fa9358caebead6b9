/*
 * Shows one floor's selection marker, its not-open overlay and a flag sized by rank.
 */
using Cross;
using UnityEngine;

public class PopularityFloorItem : MonoBehaviour
{
	public int floorId;
	[SerializeField] private GameObject selectObject = null;
	[SerializeField] private GameObject flagObject = null;
	[SerializeField] private GameObject notOpenObject = null;

	public void SetInfo(bool open, int rank)
	{
		selectObject.SetActive(rank > 0);
		notOpenObject.SetActive(!open);

		if (rank > 0)
		{
			// Rank 1 keeps full scale and rank 2 halves it; non-positive ranks leave the scale
			// unchanged.
			flagObject.transform.SetLocalScale(1f / rank);
		}
	}
}
