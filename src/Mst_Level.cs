/*
 * SimpleSQL row keyed by id holding star, item_type and item_num integers.
 */
using SimpleSQL;

public class Mst_Level
{
	public Mst_Level() {}
	[PrimaryKey] public int id {get; set;}
	public int star {get; set;}
	public int item_type {get; set;}
	public int item_num {get; set;}
}
