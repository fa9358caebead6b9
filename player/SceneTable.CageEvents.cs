// The scene table: the photo album and the limited-time event, beyond the managers' blank
// placeholders.
using UnityEngine;

public static partial class SceneTable
{
    static partial void CageEvents()
    {
        AlbumManager album = Find<AlbumManager>();
        // The album's page of two photos, each linked back to the album.
        AlbumItem[] items = new AlbumItem[2];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Child(album.gameObject, "albumItem" + i).AddComponent<AlbumItem>();
            items[i].uiTexture = Child(items[i].gameObject, "uiTexture").AddComponent<UITexture>();
            Set(items[i], "albumManager", album);
        }
        Set(album, "albumItem", items);
        // The stamps of the edit window (the editor fills the list from the album's children),
        // and the stamp template each placed stamp is copied from, inside the edit view.
        GameObject stamps = Child(album.gameObject, "stamps");
        AlbumStampItem[] stampItems = new AlbumStampItem[3];
        for (int i = 0; i < stampItems.Length; i++)
        {
            stampItems[i] = Child(stamps, "stamp" + i).AddComponent<AlbumStampItem>();
            stampItems[i].stampIcon = Child(stampItems[i].gameObject, "StumpImage").AddComponent<UISprite>();
            stampItems[i].stampIcon.spriteName = "album_stamp_" + (i + 1);
            Set(stampItems[i], "selectFrame", Child(stampItems[i].gameObject, "SelectFrame"));
            Set(stampItems[i], "albumManager", album);
        }
        Set(album, "albumStampItems", stampItems);
        GameObject editView = Child(album.gameObject, "editView");
        UISprite stampBase = Child(editView, "stampBase").AddComponent<UISprite>();
        stampBase.gameObject.SetActive(false);
        Set(album, "stampBase", stampBase);

        // The captured floor: three pictures on the wall, each in its frame, and the four corners
        // of the floor's diamond that the cats are scattered in.
        AlbumFloor floor = Child(album.gameObject, "albumFloor").AddComponent<AlbumFloor>();
        Set(album, "albumFloor", floor);
        GameObject wall = Child(floor.gameObject, "wallParent");
        Set(floor, "wallParent", wall);
        Set(floor, "paintingSpriteRenderers", Parts<SpriteRenderer>(wall, "painting", 3).ToArray());
        Set(floor, "frameSpriteRenderers", Parts<SpriteRenderer>(wall, "paintingFrame", 3).ToArray());
        Vector3[] at = { new Vector3(-205f, 0f), new Vector3(0f, 160f), new Vector3(205f, 0f), new Vector3(0f, -160f) };
        Transform[] corners = new Transform[at.Length];
        for (int i = 0; i < at.Length; i++)
        {
            corners[i] = Child(floor.gameObject, "catArea" + i).transform;
            corners[i].localPosition = at[i];
        }
        Set(floor, "catAreaPositions", corners);

        // The furniture on a captured floor is drawn from the same prefabs as the room's, each
        // carrying its animation's sprites.
        foreach (Mst_Building building in Find<ORMAccessMst>().GetMstBuildingAll())
        {
            GameObject prefab = Resources.Load<GameObject>("Animation/Building_" + building.id);
            if (prefab != null && prefab.GetComponent<FurnitureAnimation>() == null) prefab.AddComponent<FurnitureAnimation>();
        }
    }
}
