/*
 * SimpleSQL row keyed by Game_Mode, so each mode holds at most one Stage_Id and Stage_Data.
 */
using SimpleSQL;

public class Tbl_Stage
{
	public Tbl_Stage() {}
	[PrimaryKey] public int Game_Mode { get; set; }
	public int Stage_Id { get; set; }
	public int Stage_Data { get; set; }
}
