/*
 * SimpleSQL row keyed by id. cates returns cate_2 and cate_3 as a new two-element array on each
 * read.
 */
using SimpleSQL;

public class Mst_User_Level
{
	public Mst_User_Level() {}
	[PrimaryKey] public int id {get; set;}
	public int exp {get; set;}
	public string cate_2 {get; set;}
	public string cate_3 {get; set;}
	public string num {get; set;}
	public int coin {get; set;}
	public int extended_lv {get; set;}
	
	public string[] cates { get { return new string[]{ cate_2, cate_3 }; } }
}
