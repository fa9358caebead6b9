/*
 * Holds one building master row, which can be filled in three ways: the parameterless constructor,
 * which leaves every property at its default; the full-argument constructor; or the Mst_Srv
 * constructor, which parses split text by position. The id is assigned here but declared in the
 * base class Mst_Shop_Item. GetName turns the stored name key into display text by asking
 * LocalizationSrv first and falling back to LocalizationCustom.
 */
using SimpleSQL;
using UnityEngine;

public class Mst_Building : Mst_Shop_Item
{
    /// <summary>
    /// anim_type: which animator states the building has ("run" while working, "tap", "cool" and
    /// "stop" while idle). 0 has none.
    /// </summary>
    public enum AnimType
    {
        /// <summary>
        /// Values 3 and 4 are not defined, and anim_type stores the raw int, so compare it through
        /// a cast.
        /// </summary>
        Loop = 1,
        Tap = 2,
        Food = 5,
        Cooltime = 6,
    }

    public Mst_Building() { }
    /// <summary>
    /// Arguments are copied one for one, with id first and the rest in the same order as the
    /// split-data positions 0 to 21 in the Mst_Srv constructor.
    /// </summary>
    public Mst_Building(int id, int category, int type, int color, string name, int item_id, int money, int create_item_id, int create_num,
                        int create_time, int cool_time, int entry, int bottom, int reverce, int money_type, int size1, int size2,
                        int release_lv, int anim_type, int new_flag, int sound_id, int atlas, string sound_name)
    {
        this.id = id;
        this.category = category;
        this.type = type;
        this.color = color;
        this.name = name;
        this.item_id = item_id;
        this.money = money;
        this.create_item_id = create_item_id;
        this.create_num = create_num;
        this.create_time = create_time;
        this.cool_time = cool_time;
        this.entry = entry;
        this.bottom = bottom;
        this.reverce = reverce;
        this.money_type = money_type;
        this.size1 = size1;
        this.size2 = size2;
        this.release_lv = release_lv;
        this.anim_type = anim_type;
        this.new_flag = new_flag;
        this.sound_id = sound_id;
        this.atlas = atlas;
        this.sound_name = sound_name;
    }

    /// <summary>
    /// The id comes from mstSrv.id, not from the split data. Field i of the split data goes to the
    /// property at case i, so the column order of the source text must match this switch exactly.
    /// </summary>
    public Mst_Building(Mst_Srv mstSrv) {
        this.id = mstSrv.id;
        string[] splitData = mstSrv.GetSplitData();
        // With fewer than 22 fields, the later properties keep their defaults (0 or null); fields
        // past index 21 are ignored.
        for (int i = 0, len = splitData.Length; i < len; i++) {
            switch (i) {
                case 0:
                    // int.Parse throws FormatException on a non-numeric or empty field, and the
                    // exception leaves the constructor, so no object is built.
                    this.category = int.Parse(splitData[i]);
                    break;
                case 1:
                    this.type = int.Parse(splitData[i]);
                    break;
                case 2:
                    this.color = int.Parse(splitData[i]);
                    break;
                case 3:
                    // Name and sound_name are taken as raw text with no parsing, so an empty field
                    // simply gives an empty string.
                    this.name = splitData[i];
                    break;
                case 4:
                    this.item_id = int.Parse(splitData[i]);
                    break;
                case 5:
                    this.money = int.Parse(splitData[i]);
                    break;
                case 6:
                    this.create_item_id = int.Parse(splitData[i]);
                    break;
                case 7:
                    this.create_num = int.Parse(splitData[i]);
                    break;
                case 8:
                    this.create_time = int.Parse(splitData[i]);
                    break;
                case 9:
                    this.cool_time = int.Parse(splitData[i]);
                    break;
                case 10:
                    this.entry = int.Parse(splitData[i]);
                    break;
                case 11:
                    this.bottom = int.Parse(splitData[i]);
                    break;
                case 12:
                    this.reverce = int.Parse(splitData[i]);
                    break;
                case 13:
                    this.money_type = int.Parse(splitData[i]);
                    break;
                case 14:
                    this.size1 = int.Parse(splitData[i]);
                    break;
                case 15:
                    this.size2 = int.Parse(splitData[i]);
                    break;
                case 16:
                    this.release_lv = int.Parse(splitData[i]);
                    break;
                case 17:
                    // Not checked against AnimType; any integer is accepted.
                    this.anim_type = int.Parse(splitData[i]);
                    break;
                case 18:
                    this.new_flag = int.Parse(splitData[i]);
                    break;
                case 19:
                    this.sound_id = int.Parse(splitData[i]);
                    break;
                case 20:
                    this.atlas = int.Parse(splitData[i]);
                    break;
                case 21:
                    this.sound_name = splitData[i];
                    break;
            }
        }
    }

	public int category
	{
		get;
		set;
	}

    public int type
    {
        get;
        set;
    }

    public int color
    {
        get;
        set;
    }

    public string name
    {
        get;
        set;
    }

    public int item_id
    {
        get;
        set;
    }

    public int money
    {
        get;
        set;
    }

    public int create_item_id
    {
        get;
        set;
    }

    public int create_num
    {
        get;
        set;
    }

    public int create_time
    {
        get;
        set;
    }

    public int cool_time
    {
        get;
        set;
    }

    public int entry
    {
        get;
        set;
    }

    public int bottom
    {
        get;
        set;
    }

    public int reverce
    {
        get;
        set;
    }

    public int money_type
    {
        get;
        set;
    }

    public int size1
    {
        get;
        set;
    }

    public int size2
    {
        get;
        set;
    }

    public int release_lv
    {
        get;
        set;
    }

    public int anim_type
    {
        get;
        set;
    }

    public int new_flag
    {
        get;
        set;
    }

    public int sound_id
    {
        get;
        set;
    }
    public int atlas
    {
        get;
        set;
    }
    public string sound_name
    {
        get;
        set;
    }

    /// <summary>
    /// Looks up LocalizationSrv first. A result equal to name counts as a miss, and
    /// LocalizationCustom is asked instead. For example, with name "bld_01", if LocalizationSrv
    /// returns "bld_01", the value returned is whatever LocalizationCustom gives.
    /// </summary>
    public string GetName(LocalizationCustom.LocalizeType localizeType = LocalizationCustom.LocalizeType.Normal) {

		string localizeName = LocalizationSrv.Get(name, localizeType);

		// A real translation that is identical to the key also falls through to the second lookup.
		if (localizeName == name) {
			localizeName = LocalizationCustom.Get(name, localizeType);
		}

		return localizeName;
    }

}
