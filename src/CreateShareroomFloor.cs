/*
 * Lays out one floor per user showroom entry from ShareroomManager's JSON, stacking clones of a
 * template floor downward with a partition clone between each pair. It returns the total downward
 * offset reached, or 0 when the JSON or its list is null. The templates are switched on while
 * cloning so each clone starts active, then hidden again.
 */
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;

public class CreateShareroomFloor : MonoBehaviour
{
	[SerializeField] private ShareroomFloor shareroomFloorBase = null;
	[SerializeField] private GameObject partitionBase = null;
	[SerializeField] private float shareroomSpan = 0f;
	[SerializeField] private float partitionSpan = 0f;

	public float Initialize()
	{
		if (ShareroomManager.ShareroomJson == null)
		{
			return 0f;
		}
		var dtoList = ShareroomManager.ShareroomJson.userShowroom;
		if (dtoList == null)
		{
			return 0f;
		}

		var pos = 0f;
		shareroomFloorBase.gameObject.SetActive(true);
		partitionBase.SetActive(true);
		// With shareroomSpan 10, partitionSpan 2 and three entries, floors land at 0, -12 and -24,
		// partitions at -10 and -22, and 24 is returned; a single entry returns 0.
		for (int i = 0, max = dtoList.Count; i < max; i++)
		{
			if (i > 0)
			{
				pos += shareroomSpan;
				var partition = Instantiate(partitionBase);
				partition.transform.SetParent(partitionBase.transform.parent, false);
				partition.transform.SetLocalPositionY(-pos);
				pos += partitionSpan;
			}
			var floor = Instantiate(shareroomFloorBase);
			floor.transform.SetParent(shareroomFloorBase.transform.parent, false);
			floor.transform.SetLocalPositionY(-pos);
			floor.Initialize(dtoList[i]);
		}
		shareroomFloorBase.gameObject.SetActive(false);
		partitionBase.SetActive(false);

		return pos;
	}
}
