/*
 * SimpleSQL row keyed by id holding integer flags and counts, product_id and item_info strings,
 * before and after values, three numbered condition and count pairs, need_ver, title_jp and
 * title_en strings, and start_time and end_time DateTime columns.
 */
using SimpleSQL;
using System;

public class Mst_Sale
{
	public Mst_Sale() {}
	[PrimaryKey] public int id {get; set;}
	public int active_flag {get; set;}
	public int scene {get; set;}
	public int sales_img {get; set;}
	public string product_id {get; set;}
	public string item_info {get; set;}
	public int before {get; set;}
	public int after {get; set;}
	public int conditions_1 {get; set;}
	public int conditions_1_num {get; set;}
	public int conditions_2 {get; set;}
	public int conditions_2_num {get; set;}
	public int conditions_3 {get; set;}
	public int conditions_3_num {get; set;}
	public int loop {get; set;}
	public int forcing {get; set;}
	public int need_ver {get; set;}
	public int sale_time {get; set;}
	public string title_jp {get; set;}
	public string title_en {get; set;}
	public DateTime start_time {get; set;}
	public DateTime end_time {get; set;}
}
