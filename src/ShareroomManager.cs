/*
 * Fetches a shared room for the current device and switches to the Shareroom scene. Static flags
 * carry state across scene loads: ShareroomOperation blocks overlapping requests until the request
 * succeeds or fails, and ShareroomMode marks that the shared room is open.
 */
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;

public class ShareroomManager : ShowroomManager
{
    [SerializeField] CreateShareroomFloor createShareroomFloor;

    public static bool ShareroomMode = false;
    public static UserShowroomJson ShareroomJson = null;

    public static bool ShareroomOperation = false;

    protected override void Start()
    {
        var y = createShareroomFloor.Initialize();
        // The second move limit is lowered by the value the floor builder returns.
        showroomTouchMove.SetMoveLimit(880f, -880f - y, 527.5f, -527.5f);
    }

    public static void VisitShareroom()
    {
        if (ShareroomOperation)
            return;
        ShareroomOperation = true;

        JsonOperation jo;

        jo = JsonManager.Create(ObveZa.MonoBehaviour.WWW.Json.URL.GetShareroomData, GetShareroomDataSuccess, r =>
        {
            ShareroomOperation = false;
        }, null, PostDeviceId, Global.deviceId);

        jo.Start();
    }

    static void GetShareroomDataSuccess(JsonOperation jo)
    {
        ShareroomOperation = false;
        ShareroomJson = jo.GetJson<UserShowroomJson>();
        // A null response or a null room list leaves the current scene in place.
        if (ShareroomJson == null || ShareroomJson.userShowroom == null)
            return;
        GoShareroom();
    }

    static void GoShareroom()
    {
        SceneManager2.instance.Load("Shareroom");
        ShareroomMode = true;
        AlbumManager.SendAction(3);
    }

    /// <summary>
    /// Leaving goes back to the showroom if it was open before, and otherwise to the cage scene.
    /// </summary>
    public override void BackCage()
    {
        ShareroomMode = false;
        if (ShowroomManager.ShowroomMode)
            SceneManager2.instance.Load("Showroom");
        else
            SceneManager2.instance.Load("Cage");
    }
}
