/*
 * Fills the showroom by handing each ShowroomManager.ShowroomJson.userShowroom entry, in order, to
 * the child ShowroomFloor at the same index and hiding any floors left over. It sets Instance
 * first because each floor's Initialize reads buildingBase and catBase through it.
 */
using UnityEngine;

public class CreateShowroomFurniture : MonoBehaviour
{
    [SerializeField] ShowroomFloor[] showroomFloors;

    public GameObject buildingBase;

    public CatManager catBase;

    [ContextMenu("SetShowroomFloors")]
    void SetShowroomFloors()
    {
        showroomFloors = gameObject.GetComponentsInChildren<ShowroomFloor>(true);
    }

    public static CreateShowroomFurniture Instance = null;

    public void Initialize()
    {
        Instance = this;

        var sjson = ShowroomManager.ShowroomJson;
        if (sjson == null)
            return;

        // count is the smaller of the entry count and the floor count: with 3 entries and 5
        // floors, floors 0 to 2 are filled and shown, and 3 and 4 are hidden.
        int count = 0;
        if (sjson.userShowroom.Count > showroomFloors.Length)
        {
            count = showroomFloors.Length;
        }
        else
        {
            count = sjson.userShowroom.Count;
        }
        for (int j = 0; j < count; j++)
        {
            var usDto = sjson.userShowroom[j];
            showroomFloors[j].Initialize(usDto);
            showroomFloors[j].gameObject.SetActive(true);
        }
        for (int i = count, j = showroomFloors.Length; i < j; i++)
        {
            showroomFloors[i].gameObject.SetActive(false);
        }
    }
}
