/*
 * SimpleSQL row pairing an id key with a version number.
 */
using SimpleSQL;

public class Mst_Version
{
	public Mst_Version() {}
	[PrimaryKey] public int id {get; set;}
	public int version {get; set;}
}
