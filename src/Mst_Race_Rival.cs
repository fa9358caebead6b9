/*
 * SimpleSQL row keyed by id holding difficult, cpu_level, three item columns, and the speed,
 * gluttonous, stamina and guts integers.
 */
using SimpleSQL;

public class Mst_Race_Rival
{
	public Mst_Race_Rival() {}
	[PrimaryKey] public int id {get; set;}
	public int difficult {get; set;}
	public int cpu_level {get; set;}
	public int head_item {get; set;}
	public int clothes_item {get; set;}
	public int face_item {get; set;}
	public int speed {get; set;}
	public int gluttonous {get; set;}
	public int stamina {get; set;}
	public int guts {get; set;}
}
