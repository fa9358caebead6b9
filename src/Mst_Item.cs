/*
 * Holds one row of item master data. SimpleSQL fills it from mst_item through the empty
 * constructor and the id key, or it is built from a server row whose split data gives the fields
 * by position. GetName prefers the server localization and falls back to the custom table.
 */
using UnityEngine;
using SimpleSQL;

public class Mst_Item
{
    public Mst_Item()
    {

    }

    public Mst_Item(Mst_Srv mstSrv)
    {
        this.id = mstSrv.id;

        var stringArray = mstSrv.GetSplitData();

        // Each part goes to the field for its position, 0 to 6. Fewer parts leave later fields at
        // 0 or null, extra parts are skipped, and a non-numeric part in an int slot makes
        // int.Parse throw. For example, "1","2","x","5" gives category 1, type 2, name "x" and
        // item_id 5.
        for (int i = 0, imax = stringArray.Length; i < imax; ++i)
        {
            switch (i)
            {
                case 0:
                    this.category = int.Parse(stringArray[i]);
                    break;
                case 1:
                    this.type = int.Parse(stringArray[i]);
                    break;
                case 2:
                    this.name = stringArray[i];
                    break;
                case 3:
                    this.item_id = int.Parse(stringArray[i]);
                    break;
                case 4:
                    this.time = int.Parse(stringArray[i]);
                    break;
                case 5:
                    this.sum_time = int.Parse(stringArray[i]);
                    break;
                case 6:
                    this.atlas = int.Parse(stringArray[i]);
                    break;
            }
        }
    }

    [PrimaryKey]
	public int id { get; set; }
    public int category { get; set; }
    public int type { get; set; }
	public string name { get; set; }
    /// <summary>
    /// 本来のID dbのIDではない
    /// </summary>
    public int item_id { get; set; } 
    public int time { get; set; }
    public int sum_time { get; set; }
    public int atlas { get; set; }

    public string GetName(LocalizationCustom.LocalizeType localizeType = LocalizationCustom.LocalizeType.Normal)
    {
        string localize = LocalizationSrv.Get(this.name, localizeType);
        // An unchanged result is taken to mean the server table has no entry for this key.
        if (localize == this.name)
        {
            localize = LocalizationCustom.Get(this.name, localizeType);
        }
        return localize;
    }
}
