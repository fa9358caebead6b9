/*
 * SimpleSQL row mapping an integer Id key to an integer Data value.
 */
using SimpleSQL;

public class Tbl_Data_Int
{
	public Tbl_Data_Int() {}
	[PrimaryKey] public int Id {get; set;}
	public int Data {get; set;}
}
