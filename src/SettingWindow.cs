using UnityEngine;

/// <summary>
/// 設定画面: mute and volume of the music and the sound effects, and the language. The mutes are
/// kept in the save data (SoundManager reads them when it starts), the volumes and the language in
/// PlayerPrefs (SoundManager.BGMVolume / SEVolume, LocalizationCustom).
/// </summary>
public class SettingWindow : MonoBehaviour {

	[SerializeField] private MessageWindow messageWindow;

	//ミュート中に表示するチェック
	[SerializeField] private GameObject bgmMuteCheck;
	[SerializeField] private GameObject seMuteCheck;

	//音量
	[SerializeField] private UISlider bgmSlider;
	[SerializeField] private UISlider seSlider;

	//選択中の言語
	[SerializeField] private UILabel languageLabel;

	public void Open() {
		messageWindow.openFlag = true;
		Initialize();
	}

	public void Close() {
		messageWindow.openFlag = false;
	}

	private void Initialize() {
		bgmMuteCheck.SetActive( SaveData.instance.data.muteFlag );
		seMuteCheck.SetActive( SaveData.instance.data.muteSEFlag );
		bgmSlider.value = SoundManager.BGMVolume;
		seSlider.value = SoundManager.SEVolume;
		languageLabel.text = LocalizationCustom.GetLanguage( LocalizationCustom.LocalizeType.Normal );
	}

	//BGMミュート切り替え
	public void ClickMuteBGM() {
		SaveData.instance.data.muteFlag = !SaveData.instance.data.muteFlag;
		SoundManager.SetMuteBGM( SaveData.instance.data.muteFlag );
		bgmMuteCheck.SetActive( SaveData.instance.data.muteFlag );
		SaveData.instance.Save();
	}

	//SEミュート切り替え
	public void ClickMuteSE() {
		SaveData.instance.data.muteSEFlag = !SaveData.instance.data.muteSEFlag;
		SoundManager.SetMuteSE( SaveData.instance.data.muteSEFlag );
		seMuteCheck.SetActive( SaveData.instance.data.muteSEFlag );
		SaveData.instance.Save();
	}

	//スライダーの変更 (UISlider.onChange)
	public void ChangeBGMVolume() {
		SoundManager.SetBGMVolume( bgmSlider.value );
		PlayerPrefs.Save();
	}

	public void ChangeSEVolume() {
		SoundManager.SetSEVolume( seSlider.value );
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 音量を指定 ("0" to "1"; a button's parameter). A value that is not a number changes nothing.
	/// </summary>
	public void ChangeBGMVolume( string volume ) {
		float value;
		if( !float.TryParse( volume, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value ) ) return;
		bgmSlider.value = value;
		ChangeBGMVolume();
	}

	public void ChangeSEVolume( string volume ) {
		float value;
		if( !float.TryParse( volume, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value ) ) return;
		seSlider.value = value;
		ChangeSEVolume();
	}

	/// <summary>
	/// 言語切り替え ("Japanese", "English", ...; other names change nothing). The room is loaded again so that its texts are
	/// shown in the new language.
	/// </summary>
	public void ClickLanguage( string language ) {
		if( System.Array.IndexOf( LocalizationCustom.Languages, language ) < 0 ) return;
		if( LocalizationCustom.GetLanguage( LocalizationCustom.LocalizeType.Normal ) == language ) return;
		LocalizationCustom.SetLanguage( language, LocalizationCustom.LocalizeType.Normal );
		LocalizationCustom.SetLanguage( language, LocalizationCustom.LocalizeType.Button );
		SceneManager2.instance.Load( "Cage" );
	}
}
