/*
 * SimpleSQL row keyed by _id that holds user_name and several integers: coin, cash,
 * user_current_experi and level counters, the eight numbered columns param05 to param12, and
 * user_total_play_time.
 */
using SimpleSQL;

public class tbl_user
{
	public tbl_user() {}
	[PrimaryKey] public int _id {get; set;}
	public string user_name {get; set;}
	public int user_current_coin {get; set;}
	public int user_current_cash {get; set;}
	public int user_current_experi {get; set;}
	public int user_current_level {get; set;}
	public int user_current_param05 {get; set;}
	public int user_current_param06 {get; set;}
	public int user_current_param07 {get; set;}
	public int user_current_param08 {get; set;}
	public int user_current_param09 {get; set;}
	public int user_current_param10 {get; set;}
	public int user_current_param11 {get; set;}
	public int user_current_param12 {get; set;}
	public int user_total_play_time {get; set;}
}
