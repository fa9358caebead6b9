/*
 * Cat effect master row holding only an id and an atlas number.
 */
using SimpleSQL;

public class Mst_Cat_Effect
{
    public Mst_Cat_Effect() {

    }

    public Mst_Cat_Effect(Mst_Srv mstSrv)
    {
        this.id = mstSrv.id;
        string[] splitData = mstSrv.GetSplitData();
        for (int i = 0, len = splitData.Length; i < len; i++)
        {
            // Only index 0 is read; an empty array leaves atlas at 0.
            if (i == 0)
            {
                this.atlas = int.Parse(splitData[i]);
            }
        }
    }

    [PrimaryKey]
    public int id
    {
        get;
        set;
    }

    public int atlas
    {
        get;
        set;
    }
}
