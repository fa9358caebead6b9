/// <summary>
/// Holds an integer Score with Name, CountryCode and InsertTime strings, and declares no primary
/// key.
/// </summary>
public class Tbl_Score
{
	public Tbl_Score() {}
	public int Score {get; set;}
	public string Name {get; set;}
	public string CountryCode {get; set;}
	public string InsertTime {get; set;}
}
