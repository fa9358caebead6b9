/*
 * Holds one cat master row. The Mst_Srv constructor fills id from mstSrv.id and only the first
 * seven split fields (name through atlas). The properties declared after GetName, from name_en to
 * description, are never set by that constructor and stay at 0 or null when that path is used.
 * GetName uses the same two-step localization lookup as Mst_Building.
 */
using SimpleSQL;

public class Mst_Cat
{
    public Mst_Cat() {}
    public Mst_Cat(Mst_Srv mstSrv) {
        this.id = mstSrv.id;
        string[] splitData = mstSrv.GetSplitData();
        // Indexes above 6 are ignored, and a short array leaves the remaining properties at their
        // defaults.
        for (int i = 0, len = splitData.Length; i < len; i++) {
            switch (i) {
                case 0:
                    this.name = splitData[i];
                    break;
                case 1:
                    // Every numeric field goes through int.Parse, which throws FormatException on
                    // bad text.
                    this.image_id = int.Parse(splitData[i]);
                    break;
                case 2:
                    this.need_star = int.Parse(splitData[i]);
                    break;
                case 3:
                    this.like_recipe_id = int.Parse(splitData[i]);
                    break;
                case 4:
                    this.eating_exp = int.Parse(splitData[i]);
                    break;
                case 5:
                    this.purchase = int.Parse(splitData[i]);
                    break;
                case 6:
                    this.atlas = int.Parse(splitData[i]);
                    break;
            }
        }
    }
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

    public int image_id
    {
        get;
        set;
    }

    public int need_star
    {
        get;
        set;
    }

    public int like_recipe_id
    {
        get;
        set;
    }

    public int eating_exp
    {
        get;
        set;
    }

    public int purchase
    {
        get;
        set;
    }

    public int atlas
    {
        get;
        set;
    }

    /// <summary>
    /// Unlike Mst_Building.GetName, localizeType has no default here, so every caller must pass it.
    /// </summary>
    public string GetName(LocalizationCustom.LocalizeType localizeType) {

		string localizeName = LocalizationSrv.Get(name, localizeType);
        
		// If LocalizationSrv hands back the key unchanged, LocalizationCustom gets a second try.
		if (localizeName == name) {
			localizeName = LocalizationCustom.Get(name, localizeType);
        }

		return localizeName;
	}

    public string name_en
    {
        get;
        set;
    }

    public int pattern_id
    {
        get;
        set;
    }

    public int need_stroke
    {
        get;
        set;
    }

    public int need_eat
    {
        get;
        set;
    }

    public int skill_id
    {
        get;
        set;
    }

    public int skill_score_id
    {
        get;
        set;
    }

    public int skill_value
    {
        get;
        set;
    }

    public int stage_no
    {
        get;
        set;
    }

    public int condition_patterns1
    {
        get;
        set;
    }

    public int condition_patterns1_value
    {
        get;
        set;
    }

    public int condition_patterns2
    {
        get;
        set;
    }

    public int condition_patterns2_value
    {
        get;
        set;
    }

    public int condition_patterns3
    {
        get;
        set;
    }

    public int condition_patterns3_value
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
