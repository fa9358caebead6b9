/*
 * Turns soundName into a MainManager.SoundType when enabled, then plays that sound through
 * MainManager.instance once each time the play flag is set.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    [SerializeField]
    private bool checkIsPlay = false;
    [SerializeField]
    private bool play = false;
    [SerializeField]
    private string soundName = string.Empty;

    private MainManager.SoundType soundType;
    private bool exist = false;

    private void OnEnable()
    {
        if (exist || string.IsNullOrEmpty(soundName))
            return;

        var temp = soundType;
        soundType = (MainManager.SoundType)System.Enum.Parse(typeof(MainManager.SoundType), soundName);

        // exist turns true only when the parsed value differs from soundType's earlier value, so a
        // name that parses to the enum's default value never plays from Update.
        exist = !(temp == soundType);
    }

    private void Update()
    {
        if (false == exist)
            return;

        if (true == play)
        {
            play = false;
            Play();
        }
    }

    public void Play()
    {
        if (null == MainManager.instance)
            return;

        MainManager.instance.PlaySound(soundType, checkIsPlay);
    }
}
