/*
 * SimpleSQL row keyed by id holding five numbered probability columns and five numbered born_id
 * columns, all integers.
 */
using SimpleSQL;

public class Mst_Mix
{
	public Mst_Mix() {}
	[PrimaryKey] public int id {get; set;}
	public int probability1 {get; set;}
	public int probability2 {get; set;}
	public int probability3 {get; set;}
	public int probability4 {get; set;}
	public int probability5 {get; set;}
	public int born_id1 {get; set;}
	public int born_id2 {get; set;}
	public int born_id3 {get; set;}
	public int born_id4 {get; set;}
	public int born_id5 {get; set;}
}
