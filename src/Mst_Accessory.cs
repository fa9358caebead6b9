/*
 * Accessory master row for SimpleSQL holding level and stat values; type, not id, is the primary
 * key.
 */
using SimpleSQL;

public class Mst_Accessory
{
    public Mst_Accessory() {
        
    }

    /// <summary>
    /// So rows sharing a type clash; id is a plain column.
    /// </summary>
    [PrimaryKey]
    public int type
    {
        get;
        set;
    }

    public int id
    {
        get;
        set;
    }

    public int level
    {
        get;
        set;
    }

    public int speed
    {
        get;
        set;
    }

    public int gluttonous
    {
        get;
        set;
    }

    public int stamina
    {
        get;
        set;
    }

    public int guts
    {
        get;
        set;
    }
}
