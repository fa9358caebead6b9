/*
 * Collection master row for SimpleSQL, keyed by id, with a condition code, its value and a
 * description.
 */
using SimpleSQL;

public class Mst_Collection
{
    public Mst_Collection() { }
    [PrimaryKey]
    public int id
    {
        get;
        set;
    }

	public int condition
    {
        get;
        set;
    }

	public int condition_value
	{
		get;
		set;
	}

    public string description
    {
        get;
        set;
    }
}
