/*
 * Recipe records are built either empty or from a Mst_Srv row whose data string is split on the
 * [spl] marker and read by position into the properties. The id is the primary key inherited from
 * Mst_Shop_Item. need_item_id and need_item_num return the four numbered slots as a new array on
 * each read, so writing into those arrays changes nothing. GetName looks the stored name up
 * through LocalizationSrv first and falls back to LocalizationCustom.
 */
using SimpleSQL;

public class Mst_Recipe : Mst_Shop_Item
{
	public Mst_Recipe() {}
	public Mst_Recipe(Mst_Srv mstSrv) {
		this.id = mstSrv.id;
		string[] items = mstSrv.GetSplitData();
		// Only the pieces present are read: data with three pieces sets name, item_id and money,
		// and leaves the rest at null or zero. Pieces past index 13 are ignored, and int.Parse
		// throws on a piece that is not a number.
		for(int i = 0, imx = items.Length; i < imx; ++i) {
			switch(i) {
			case 0:	this.name	= items[i]; break;
			case 1:	this.item_id	= int.Parse(items[i]); break;
			case 2:	this.money	= int.Parse(items[i]); break;
			case 3:	this.time	= int.Parse(items[i]); break;
			case 4:	this.need_item_id_1	= int.Parse(items[i]); break;
			case 5:	this.need_item_num_1	= int.Parse(items[i]); break;
			case 6:	this.need_item_id_2	= int.Parse(items[i]); break;
			case 7:	this.need_item_num_2	= int.Parse(items[i]); break;
			case 8:	this.need_item_id_3	= int.Parse(items[i]); break;
			case 9:	this.need_item_num_3	= int.Parse(items[i]); break;
			case 10:	this.need_item_id_4	= int.Parse(items[i]); break;
			case 11:	this.need_item_num_4	= int.Parse(items[i]); break;
			case 12:	this.condition_id	= int.Parse(items[i]); break;
			case 13:	this.condition_num	= int.Parse(items[i]); break;
			}					
		}
	}

	public string name {get; set;}
	public int item_id {get; set;}
	public int money {get; set;}
	public int time {get; set;}
	public int need_item_id_1 {get; set;}
	public int need_item_num_1 {get; set;}
	public int need_item_id_2 {get; set;}
	public int need_item_num_2 {get; set;}
	public int need_item_id_3 {get; set;}
	public int need_item_num_3 {get; set;}
	public int need_item_id_4 {get; set;}
	public int need_item_num_4 {get; set;}
	public int condition_id {get; set;}
	public int condition_num {get; set;}

	public int[] need_item_id { get { return new int[]{ need_item_id_1, need_item_id_2, need_item_id_3, need_item_id_4 }; } }
	
	public int[] need_item_num { get { return new int[]{ need_item_num_1, need_item_num_2, need_item_num_3, need_item_num_4 }; } }

	public string GetName(LocalizationCustom.LocalizeType localizeType){
		string result = LocalizationSrv.Get(this.name, localizeType);

		// An unchanged result is treated as "no server translation", so the custom table is tried
		// instead.
		if(result == this.name){
			result = LocalizationCustom.Get(this.name, localizeType);
		}

		return result;
	}

	public enum ConditionType {
		None = -1,
		Stage = 1,
		Shop = 2
	}
}
