/*
 * Builds one showroom floor from a user's showroom entry. Initialize looks up the floor's fixed
 * position, spawns furniture from four comma-separated strings, applies floor and fence sprites,
 * and clones a cat for the visitor. Furniture and cat clones come from templates held by
 * CreateShowroomFurniture.Instance, so that instance must be set before Initialize runs.
 * Subclasses override Initialize and CreateInterior, and TapFloor hands the stored entry to the
 * showroom manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowroomFloor : MonoBehaviour
{
    public class FloorPosition
    {
        public int floorId;
        public Vector3 floorPos;

        public FloorPosition() { }

        public FloorPosition(int floorId, Vector3 floorPos)
        {
            this.floorId = floorId;
            this.floorPos = floorPos;
        }
    }

    /// <summary>
    /// Floor ids are laid out in a triangle of rows 280 units apart, with neighbours 474 units
    /// apart sideways and each row centred on x 0. Rows 1 to 4 (ids 1 to 10) are complete, later
    /// rows list only some ids, and the list is built once in the static constructor.
    /// </summary>
    public static readonly List<FloorPosition> FloorPosList;

    [SerializeField] protected SpriteRenderer floorSpriteRenderer;
    [SerializeField] protected SpriteRenderer[] fenceSpriteRenderers;

    protected FloorPosition floorPos = null;
    protected ShowroomManager.UserShowroomDto userShowroomDto = null;

    protected const string interiorPath = "Sprite/Interior/";
    protected const string interiorName = "building_";

    /// <summary>
    /// Each new request of a kind replaces its loader field.
    /// </summary>
    protected AssetResourcesLoader<Sprite> floorLoader;
    protected AssetResourcesLoader<Sprite> fenceLoader;

    [SerializeField]
    ShowroomManager showroomManager;

    static ShowroomFloor()
    {
        List<FloorPosition> floorPosList = new List<FloorPosition>();

        floorPosList.Add(new FloorPosition(1, new Vector3(0f, 0f, 0f)));
        floorPosList.Add(new FloorPosition(2, new Vector3(-474f, -280f, 0f)));
        floorPosList.Add(new FloorPosition(3, new Vector3(474f, -280f, 0f)));
        floorPosList.Add(new FloorPosition(4, new Vector3(-948f, -560f, 0f)));
        floorPosList.Add(new FloorPosition(5, new Vector3(0f, -560f, 0f)));
        floorPosList.Add(new FloorPosition(6, new Vector3(948f, -560f, 0f)));

        floorPosList.Add(new FloorPosition(8, new Vector3(-474f, -840f, 0f)));
        floorPosList.Add(new FloorPosition(9, new Vector3(474f, -840f, 0f)));
        floorPosList.Add(new FloorPosition(13, new Vector3(0f, -1120f, 0f)));

        floorPosList.Add(new FloorPosition(7, new Vector3(-1422f, -840f, 0f)));
        floorPosList.Add(new FloorPosition(10, new Vector3(1422f, -840f, 0f)));
        floorPosList.Add(new FloorPosition(12, new Vector3(-948f, -1120f, 0f)));
        floorPosList.Add(new FloorPosition(14, new Vector3(948f, -1120f, 0f)));

        floorPosList.Add(new FloorPosition(18, new Vector3(-474f, -1400f, 0f)));
        floorPosList.Add(new FloorPosition(19, new Vector3(474f, -1400f, 0f)));
        floorPosList.Add(new FloorPosition(25, new Vector3(0f, -1680f, 0f)));

        FloorPosList = floorPosList;
    }

    /// <summary>
    /// Linear search over the list; an id not in it, such as 11, gives null.
    /// </summary>
    public static FloorPosition GetFloorPosition(int floorId)
    {
        for(int i = 0, j = FloorPosList.Count; i < j; i++)
        {
            if (FloorPosList[i].floorId == floorId)
                return FloorPosList[i];
        }

        return null;
    }

    /// <summary>
    /// Reset fills the serialized renderer references from the Floor and Fences children.
    /// </summary>
    protected virtual void Reset()
    {
        SetFloorSpriteRenderer();
        SetFenceSpriteRenderers();
    }

    [ContextMenu("SetFloorSpriteRenderer")]
    void SetFloorSpriteRenderer()
    {
        var floor = transform.FindDeep("Floor", true);
        if (floor == null)
            return;

        floorSpriteRenderer = floor.GetComponentInChildren<SpriteRenderer>(true);
    }

    [ContextMenu("SetFenceSpriteRenderers")]
    void SetFenceSpriteRenderers()
    {
        var fences = transform.FindDeep("Fences", true);

        if (fences == null)
            return;

        fenceSpriteRenderers = fences.GetComponentsInChildren<SpriteRenderer>(true);
    }

    public virtual void Initialize(ShowroomManager.UserShowroomDto showroomDto)
    {
        userShowroomDto = showroomDto;

        // An unknown floorId stops here with floorPos null, so no furniture or cat is made for it.
        floorPos = GetFloorPosition(showroomDto.floorId);
        if (floorPos == null)
            return;

        CreateFurniture(showroomDto.building, CreateShowroomFurniture.Instance.buildingBase);
        CreateFurniture(showroomDto.decoration, CreateShowroomFurniture.Instance.buildingBase);
        CreateFurniture(showroomDto.maker, CreateShowroomFurniture.Instance.buildingBase);
        CreateFurniture(showroomDto.goods, CreateShowroomFurniture.Instance.buildingBase);
        CreateInterior(showroomDto.interior);

        // The template is active only while it is cloned. The clone is hidden while it is parented
        // beside the template, moved to this floor's world position and given the visitor's icon
        // and name, and then it is shown.
        CreateShowroomFurniture.Instance.catBase.gameObject.SetActive(true);
        CatManager newCatManager = Instantiate<CatManager>(CreateShowroomFurniture.Instance.catBase);
        newCatManager.gameObject.SetActive(false);
        newCatManager.transform.SetParent(CreateShowroomFurniture.Instance.catBase.transform.parent, false);
        newCatManager.transform.position = gameObject.transform.position;
        newCatManager.catNo = userShowroomDto.GetUserIcon();
        newCatManager.identityNo = -1;
        newCatManager.ChangeInfo(-1, -1, 0, 0);
        newCatManager.SetCityLove(0);
        newCatManager.scale = 1f;
        newCatManager.SetVisitorInfo(userShowroomDto.GetUserName());
        newCatManager.gameObject.SetActive(true);
        CreateShowroomFurniture.Instance.catBase.gameObject.SetActive(false);
    }

    protected void CreateFurniture(string furnitureData, GameObject buildingBase)
    {
        if (string.IsNullOrEmpty(furnitureData))
            return;

        // The template is switched on while clones are made and off again at the end.
        buildingBase.SetActive(true);

        // Each comma-separated entry reads id_x_y_r; entries with fewer than four fields are
        // skipped, and fields that fail to parse become 0.
        string[] datas = furnitureData.Split(',');
        for(int i = 0, j = datas.Length; i < j; i++)
        {
            string[] furnitures = datas[i].Split('_');

            if (furnitures == null || furnitures.Length < 4)
                continue;

            int furnitureId = 0;
            int x = 0;
            int y = 0;
            int r = 0;

            int.TryParse(furnitures[0], out furnitureId);
            int.TryParse(furnitures[1], out x);
            int.TryParse(furnitures[2], out y);
            int.TryParse(furnitures[3], out r);

            // Coordinates become relative to the floor: on floor 2 at (-474, -280), x -400 and y
            // -200 become 74 and 80.
            x -= (int)floorPos.floorPos.x;
            y -= (int)floorPos.floorPos.y;

            var furniture = Instantiate<GameObject>(buildingBase);
            furniture.transform.SetParent(transform, false);

            var furnitureManager = furniture.GetComponent<ShowroomFurnitureManager>();
            furnitureManager.SetInfo(furnitureId, x, y, r, buildingBase);

            // A clone whose SetInfo left mstBuilding null is destroyed instead of shown.
            if (furnitureManager.mstBuilding == null)
            {
                Destroy(furniture.gameObject);
                furniture = null;
            }
            else
            {
                furniture.SetActive(true);
            }
        }

        buildingBase.SetActive(false);
    }

    protected virtual void CreateInterior(string furnitureData)
    {
        if (string.IsNullOrEmpty(furnitureData))
            return;

        string[] datas = furnitureData.Split(',');

        bool enableFence = false;
        for(int u = 0, v = datas.Length; u < v; u++)
        {
            string data = datas[u];

            string[] furnitures = data.Split('_');

            if (furnitures == null || furnitures.Length < 4)
                continue;

            int furnitureId = 0;
            int.TryParse(furnitures[0], out furnitureId);

            Mst_Building mstBuilding = SaveData.instance.GetMstBuilding(furnitureId);

            if (mstBuilding == null)
                continue;

            // This base method handles only floor and fence types and ignores other interior
            // types. A later entry of the same type replaces the loader field.
            switch (mstBuilding.type)
            {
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
            }
        }

        // Fence sprites are cleared when no fence entry is present, so a floor without fences
        // shows none.
        if (!enableFence)
        {
            for (int i = 0, j = fenceSpriteRenderers.Length; i < j; i++)
            {
                fenceSpriteRenderers[i].sprite = null;
            }
        }
    }

    public virtual void TapFloor()
    {
        // userShowroomDto is null if Initialize has not run.
        showroomManager.SetUserInfo(userShowroomDto);
    }
}
