/// <summary>
/// Holds only an integer id, with no primary key attribute.
/// </summary>
public class Tbl_Utility
{
	public Tbl_Utility() {}
	public int id {get; set;}
}
