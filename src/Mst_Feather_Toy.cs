/*
 * Feather toy master row: id key, name and love value.
 */
using SimpleSQL;

public class Mst_Feather_Toy
{
	public Mst_Feather_Toy() {}

	[PrimaryKey]
	public int id
	{
		get;
		set;
	}

	public string name
	{
		get;
		set;
	}

	public int love
	{
		get;
		set;
	}
}
