using UnityEngine;

/// <summary>
/// 植物を育てる家具 (SelectVegetables から使う).
/// </summary>
public interface IPlanter
{
	Vector3 LocalPos { get; }
	Mst_Building MstBuilding { get; }
	void StartPlant(Mst_Item plant);
}
