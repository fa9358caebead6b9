using UnityEngine;

/// <summary>
/// 料理ができる家具 (RecipeWindow / RecipeItem から使う).
/// </summary>
public interface IKitchen
{
	Vector3 LocalPos { get; }
	Mst_Building MstBuilding { get; }
	SaveData.BuildingItem BuildingItem { get; }
	void StartCooking();
}
