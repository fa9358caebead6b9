using UnityEngine;

/// <summary>
/// ほこり: one piece of dust on the room's floor. A tap cleans it: the room has one dust less to
/// show next time, and the piece is removed.
/// </summary>
public class DustManager : MonoBehaviour
{
    public BoxCollider boxCollider;

    [SerializeField]
    private CageManager cageManager;

    private void TouchEventDown()
    {
        if (cageManager != null && cageManager.CheckWindowOpen())
        {
            return;
        }
        if (StationaryMove.NowStationaryMove != null || PostManager.VisitMode || VisitManager.VisitMode)
        {
            return;
        }
        Clean();
    }

    private void Clean()
    {
        if (SaveData.instance.data.dustNum > 0)
        {
            SaveData.instance.data.dustNum--;
        }
        SoundManager.PlaySE("Dust");
        // A destroyed dust compares equal to null, which is how CageManager sees it is gone.
        Destroy(gameObject);
    }
}
