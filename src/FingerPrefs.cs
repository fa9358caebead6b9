/*
 * Keeps in PlayerPrefs which FingerType is flagged, one int per type under the key plus its enum
 * number. Setting one writes 1 for it and 0 for the others, and the lookup returns the first
 * flagged type, or Max if none is flagged.
 */
using UnityEngine;
public class FingerPrefs : MonoBehaviour
{
    private const string FingerPrefsKey = "FingerPrefsKey";
	public enum FingerType{
		NormalEvent,
		WeeklyEvent,
        Difficlt,
        Visit,
		BattleEvent,
		GuildEvent,
        Max,
	}
	public void SetFingerPrefsKey(string index){
		// int.Parse throws on text that is not a number.
		SetFingerPrefsKey(int.Parse(index));
	}
    public static void SetFingerPrefsKey(FingerType fingerType)
    {
        SetFingerPrefsKey((int)fingerType);
    }

    public static void SetFingerPrefsKey(int index)
    {        
        // With index 2, "FingerPrefsKey2" gets 1 and the other keys get 0. An index out of range
        // clears all of them.
        for (int i = 0, max = (int)FingerType.Max; i < max; i++)
        {
            PlayerPrefs.SetInt(FingerPrefsKey + i, i == index ? 1 : 0);
        }
    }
    public static void ClearAt(FingerType fingerType){
		PlayerPrefs.SetInt(FingerPrefsKey + (int)fingerType, 0);
    }
	public static bool GetFingerPrefsKey(FingerType fingerType){
		return (PlayerPrefs.GetInt(FingerPrefsKey + (int)fingerType, 0) != 0) ? true : false;
    }
    public static FingerType GetActiveFingerPrefsKey()
    {
        for (int i = 0, max = (int)FingerType.Max; i < max; i++)
        {
			// NormalEvent is 0, so any nonzero stored value counts as flagged.
			if (PlayerPrefs.GetInt(FingerPrefsKey + i, 0) != (int)FingerType.NormalEvent)
            {
                return (FingerType)i;
            }
        }
		return FingerType.Max;
    }
}
