/*
 * SimpleSQL row keyed by id with exp, stamina, item_type and item_num integers.
 */
using SimpleSQL;

public class Mst_Training
{
	public Mst_Training() {}
	[PrimaryKey] public int id {get; set;}
	public int exp {get; set;}
	public int stamina {get; set;}
	public int item_type {get; set;}
	public int item_num {get; set;}
}
