/*
 * SimpleSQL row keyed by _id holding item_id, cage_id, position_x, position_y and an is_active
 * integer.
 */
using SimpleSQL;

public class tbl_user_item_old
{
	public tbl_user_item_old() {}
	[PrimaryKey] public int _id {get; set;}
	public int item_id {get; set;}
	public int cage_id {get; set;}
	public int position_x {get; set;}
	public int position_y {get; set;}
	public int is_active {get; set;}
}
