/*
 * Shows another user's room on one floor. Initialize places the same four furniture groups as the
 * base floor, but under this floor's own buildingBase, then reconfigures one assigned CatManager
 * in place instead of cloning one. The CreateInterior override adds wallpaper and paintings to the
 * floor and fence handling. Paintings use the left or right wall renderers, chosen from where
 * floorId sits in the triangular floor numbering. Sprites arrive through loader callbacks, so
 * renderers are filled after CreateInterior returns.
 */
using System;
using UnityEngine;

public class ShareroomFloor : ShowroomFloor
{
    /// <summary>
    /// All sprite renderers under the child named Wall; each one receives the same wallpaper
    /// sprite.
    /// </summary>
    [SerializeField] SpriteRenderer[] wallSpriteRenderers;
    [SerializeField] GameObject buildingBase;
    [SerializeField] CatManager catManager;

    /// <summary>
    /// Indexed by the painting slot in the third field of an interior entry. paintingR, frameL and
    /// frameR must be at least as long as paintingL, which drives the hide loop.
    /// </summary>
    [SerializeField] SpriteRenderer[] paintingL;
    [SerializeField] SpriteRenderer[] paintingR;
    [SerializeField] SpriteRenderer[] frameL;
    [SerializeField] SpriteRenderer[] frameR;

    AssetResourcesLoader<Sprite> wallLoader;
    protected AssetResourcesLoader<Sprite>[] paintingLoader;

    protected override void Reset()
    {
        base.Reset();
        SetWallSpriteRenderer();
    }

    [ContextMenu("SetWallSpriteRenderer")]
    void SetWallSpriteRenderer()
    {
        var wall = transform.FindDeep("Wall", true);
        if (wall == null)
            return;

        wallSpriteRenderers = wall.GetComponentsInChildren<SpriteRenderer>(true);
    }

    public override void Initialize(ShowroomManager.UserShowroomDto showroomDto)
    {
        userShowroomDto = showroomDto;

        // Without a known position nothing is built and the cat is left as it was, because
        // CreateFurniture subtracts floorPos from every coordinate.
        floorPos = GetFloorPosition(showroomDto.floorId);
        if (floorPos == null)
            return;

        CreateFurniture(showroomDto.building, buildingBase);
        CreateFurniture(showroomDto.decoration, buildingBase);
        CreateFurniture(showroomDto.maker, buildingBase);
        CreateFurniture(showroomDto.goods, buildingBase);
        CreateInterior(showroomDto.interior);

        // The cat is switched off while its icon, name and other values are set, and switched back
        // on afterwards so it comes up with the new values.
        catManager.gameObject.SetActive(false);
        catManager.catNo = userShowroomDto.GetUserIcon();
        catManager.identityNo = -1;
        catManager.ChangeInfo(-1, -1, 0, 0);
        catManager.SetCityLove(0);
        catManager.scale = 1f;
        catManager.SetVisitorInfo(userShowroomDto.GetUserName());
        catManager.gameObject.SetActive(true);
    }

    protected override void CreateInterior(string furnitureData)
    {
        if (string.IsNullOrEmpty(furnitureData))
            return;

        string[] datas = furnitureData.Split(',');

        bool enableFence = false;

        // floorFormat walks the triangular numbers 1, 3, 6, 10 while formatNum counts the row,
        // stopping at the first row whose last id is at least floorId. For floorId 4 it ends at 6
        // with formatNum 3, and 6 - 2 = 4 makes it the left end. floorId 6 is the right end and 5
        // is neither. floorId 1 counts as right because the left test needs floorId above 1.
        int floorFormat = 1;
        int formatNum = 1;
        while (floorFormat < userShowroomDto.floorId)
        {
            formatNum++;
            floorFormat += formatNum;
        }

        bool isLeftSide = floorFormat - (formatNum - 1) == userShowroomDto.floorId && userShowroomDto.floorId > 1;
        bool isRightSide = floorFormat == userShowroomDto.floorId;

        // All painting and frame slots are hidden first; a slot is shown again only when its
        // painting sprite arrives.
        for(int l = 0, m = paintingL.Length; l < m; l++)
        {
            paintingL[l].gameObject.SetActive(false);
            paintingR[l].gameObject.SetActive(false);

            frameL[l].gameObject.SetActive(false);
            frameR[l].gameObject.SetActive(false);
        }

        SpriteRenderer[] usePaintRenderers = null;
        SpriteRenderer[] useFrameRenderers = null;

        if (isLeftSide)
        {
            usePaintRenderers = paintingL;
            useFrameRenderers = frameL;
        }
        else if (isRightSide)
        {
            usePaintRenderers = paintingR;
            useFrameRenderers = frameR;
        }

        // When neither side applies, the arrays stay null and painting entries are skipped below.
        if (usePaintRenderers != null)
            paintingLoader = new AssetResourcesLoader<Sprite>[usePaintRenderers.Length];

        for (int d = 0, m = datas.Length; d < m; d++)
        {
            string data = datas[d];

            string[] furnitures = data.Split('_');

            if (furnitures == null || furnitures.Length < 4)
                continue;

            int furnitureId = 0;
            int.TryParse(furnitures[0], out furnitureId);

            var mstBuilding = SaveData.instance.GetMstBuilding(furnitureId);

            if (mstBuilding == null)
                continue;

            switch (mstBuilding.type)
            {
                case 1: // 壁紙
                    // Each interior kind builds a loader over Sprite/Interior/ and requests
                    // building_ plus the master id, for example building_205 for id 205.
                    wallLoader = new AssetResourcesLoader<Sprite>(ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle, interiorPath);
                    wallLoader.Load(interiorName + mstBuilding.id.ToString(), (r) =>
                    {
                        for (int i = 0, j = wallSpriteRenderers.Length; i < j; i++)
                        {
                            wallSpriteRenderers[i].sprite = r;
                        }
                    }, 1);
                    break;

                case 2: // 床
                    floorLoader = new AssetResourcesLoader<Sprite>(ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle, interiorPath);
                    floorLoader.Load(interiorName + mstBuilding.id.ToString(), (r) =>
                    {
                        floorSpriteRenderer.sprite = r;
                    }, 1);
                    break;

                case 3: // 柵
                    fenceLoader = new AssetResourcesLoader<Sprite>(ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle, interiorPath);
                    fenceLoader.Load(interiorName + mstBuilding.id.ToString(), (r) =>
                    {
                        for (int i = 0, j = fenceSpriteRenderers.Length; i < j; i++)
                        {
                            fenceSpriteRenderers[i].sprite = r;
                        }
                    }, 1);
                    enableFence = true; // [NOTE] 柵設置の有無を持たせる
                    break;

                case 4: // 絵画
                    if (usePaintRenderers == null)
                        break;

                    // An unparsable third field gives slot 0; a slot outside the chosen side's
                    // renderers is ignored.
                    int paintIndex = 0;
                    int.TryParse(furnitures[2], out paintIndex);
                    if (paintIndex < 0 || usePaintRenderers.Length <= paintIndex)
                        break;

                    // paintIndex is declared inside the loop body, so each callback keeps its own
                    // slot.
                    paintingLoader[paintIndex] = new AssetResourcesLoader<Sprite>(ObveZa.MonoBehaviour.WWW.Json.URL.AssetBundle, interiorPath);
                    paintingLoader[paintIndex].Load(interiorName + mstBuilding.id.ToString(), (r) =>
                    {
                        // The floor may be destroyed before the asynchronous load returns.
                        if (this == null)
                            return;
                        usePaintRenderers[paintIndex].sprite = r;

                        // The frame sprite is loaded synchronously from Resources by the master
                        // color, and frame and painting are shown together once the painting
                        // sprite has arrived.
                        var frame = Resources.Load<Sprite>("Sprite/Interior/painting_" + mstBuilding.color.ToString());
                        useFrameRenderers[paintIndex].sprite = frame;

                        usePaintRenderers[paintIndex].gameObject.SetActive(true);
                        useFrameRenderers[paintIndex].gameObject.SetActive(true);
                    }, 1);
                    break;
            }
        }

        // Without a fence entry the fence renderers are cleared right away; with one, they keep
        // their old sprites until the fence callback replaces them.
        if (!enableFence)
        {
            for (int i = 0, j = fenceSpriteRenderers.Length; i < j; i++)
            {
                fenceSpriteRenderers[i].sprite = null;
            }
        }
    }
}
