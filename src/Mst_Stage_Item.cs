/*
 * Row keyed by id that can be built from a Mst_Srv row. Pieces 0 to 2 of its split data are parsed
 * into stage, recipe and recipe_id.
 */
using SimpleSQL;

public class Mst_Stage_Item
{
	public Mst_Stage_Item() {}
	public Mst_Stage_Item(Mst_Srv mstSrv){
		this.id = mstSrv.id;
		string[] items = mstSrv.GetSplitData();
		// Missing pieces leave the matching fields at zero, and extra pieces are skipped.
		for(int i = 0, imx = items.Length; i < imx; ++i){
			switch(i){
			case 0: this.stage = int.Parse(items[i]); break;
			case 1: this.recipe = int.Parse(items[i]); break;
			case 2: this.recipe_id = int.Parse(items[i]); break;
			}
		}
	}

	[PrimaryKey] public int id {get; set;}
	public int stage {get; set;}
	public int recipe {get; set;}
	public int recipe_id {get; set;}
}
