/*
 * SimpleSQL row keyed by _id holding hamster_id, cage_id and hamster_name.
 */
using SimpleSQL;

public class tbl_user_hamster
{
	public tbl_user_hamster() {}
	[PrimaryKey] public int _id {get; set;}
	public int hamster_id {get; set;}
	public int cage_id {get; set;}
	public string hamster_name {get; set;}
}
