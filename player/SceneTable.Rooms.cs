// The scene table: the nursery, the shared plaza, the showroom, the shareroom and the event tutorial.
using UnityEngine;

public static partial class SceneTable
{
    static void BuildBabyroom()
    {
        Roots(typeof(BabyroomManager), typeof(BabyroomListWindow), typeof(CreateBabyroomFurniture), typeof(CityHeader), typeof(TouchMove));
    }

    static void BuildParadise()
    {
        Roots(typeof(ParadiseManager), typeof(ParadiseTrainManager), typeof(SendMessageWindow));
    }

    static void BuildShowroom()
    {
        Roots(typeof(ShowroomManager), typeof(ShowroomFloor), typeof(CreateShowroomFurniture), typeof(ShowroomFurnitureManager), typeof(ShowroomTouchMove), typeof(HelpManager));
    }

    static void BuildShareroom()
    {
        Roots(typeof(ShareroomManager), typeof(ShareroomFloor), typeof(CreateShareroomFloor), typeof(HelpManager));
    }

    static void BuildEventTutorial()
    {
        Roots(typeof(EventTutorialFurniture));
    }
}
