/*
 * SimpleSQL row mapping an integer Id key to a string Data value.
 */
using SimpleSQL;

public class Tbl_Data_Str
{
	public Tbl_Data_Str() {}
	[PrimaryKey] public int Id {get; set;}
	public string Data {get; set;}
}
