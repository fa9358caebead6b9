/*
 * Holds a packed data string, and GetSplitData splits it on [spl]. Empty pieces are kept so that
 * each value stays at a fixed position.
 */
using SimpleSQL;
using System;

public class Mst_Srv
{
	public Mst_Srv() {}
	[PrimaryKey] public int id {get; set;}
	public string data {get; set;}
	public int version {get; set;}
	public int need_ver {get; set;}
	
	public static readonly string[] Separator = new string[]{"[spl]"};
	public string[] GetSplitData() { return data.Split(Separator, StringSplitOptions.None); }
}
