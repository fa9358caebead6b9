/*
 * SimpleSQL row storing a device_id string under an integer id key.
 */
using SimpleSQL;

public class tbl_device_id
{
	public tbl_device_id() {}
	[PrimaryKey] public int id {get; set;}
	public string device_id {get; set;}
}
