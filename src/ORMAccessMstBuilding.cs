/// <summary>
/// Kinds of the boxes that BoxWindow puts first on its interior tabs. They have no master row:
/// BoxItem.Init gets a null list and the kind.
/// </summary>
public static class ORMAccessMstBuilding
{
    public enum ItemType
    {
        Floor = 1,      // 床
        Carpet,         // カーペット
        Sofa,           // ソファ
    }
}
