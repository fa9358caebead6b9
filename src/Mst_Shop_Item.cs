/*
 * Base row type carrying only the SimpleSQL primary key id, which Mst_Recipe extends.
 */
using SimpleSQL;

public class Mst_Shop_Item
{
	public Mst_Shop_Item() {}
	[PrimaryKey] public int id {get; set;}
}
