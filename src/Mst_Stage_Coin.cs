/*
 * SimpleSQL table row: id is the key; stage and coin are plain columns.
 */
using SimpleSQL;

public class Mst_Stage_Coin
{
	public Mst_Stage_Coin() {}
	// ステージクリアのご褒美コイン（ステージ番号ごと）
	[PrimaryKey] public int id {get; set;}
	public int stage {get; set;}
	public int coin {get; set;}
}
