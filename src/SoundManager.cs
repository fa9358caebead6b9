/*
 * Plays background music and sound effects through one static instance. Start keeps the first
 * SoundManager, destroys later copies, and applies the saved BGM mute flag and stored BGM volume.
 * BGM clips come from a configured list and play on one AudioSource, while each sound effect gets
 * its own child AudioSource under seContent, created by InitializeSE from a clip or asynchronously
 * from an asset bundle. Base volumes persist in PlayerPrefs with a default of 1.0; the rate
 * methods scale live volumes by that base without saving, and the Normal methods restore the base.
 * Every public static method does nothing until Start has set the instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	#region BGM
	[Tooltip("実行前に設定")]
	[SerializeField]
	private AudioSource bgmSource = null;

	[Tooltip("実行前に設定")]
	[SerializeField]
	private List<AudioClip> bgmList = null;

	private const string AllBGMVolumeSaveKey = "AllBGMVolumeSaveKey"; // 音声データのキー

	/// <summary>
	/// Read and written through PlayerPrefs on every access; the setter does not call
	/// PlayerPrefs.Save.
	/// </summary>
	public static float BGMVolume
	{
		get
		{
			return PlayerPrefs.GetFloat(AllBGMVolumeSaveKey, 1.0f);
		}
		set
		{
			PlayerPrefs.SetFloat(AllBGMVolumeSaveKey, value);
		}
	}
	#endregion

	#region SE
	/// <summary>
	/// Sound Effect List
	/// </summary>
	[Tooltip("実行前に設定")]
	[SerializeField]
	private GameObject seContent = null;

	/// <summary>
	/// Sound Effect List
	/// </summary>
	private List<AudioSource> seSources = null;

	private const string AllSEVolumeSaveKey = "AllSEVolumeSaveKey";	// 音声データのキー

	public static float SEVolume
	{
		get
		{
			return PlayerPrefs.GetFloat(AllSEVolumeSaveKey, 1.0f);
		}
		set
		{
			PlayerPrefs.SetFloat(AllSEVolumeSaveKey, value);
		}
	}
	#endregion

	#region MonoBehaviour
	/// <summary>
	/// Set by the first instance to run Start; static calls made before that return without effect.
	/// </summary>
	private static SoundManager instance = null;
	/// <summary>
	/// Start
	/// </summary>
	private void Start()
	{
		// A later copy is deactivated and destroyed, so only the first manager's sources and lists
		// are used.
		if (instance != null)
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			// Needs SaveData.instance to be ready by the time this Start runs.
			SetMuteBGM(SaveData.instance.data.muteFlag);
			SetBGMVolumeNormal();
		}
	}
	#endregion

	#region SE
	/// <summary>
	/// AudioClipをコンテンツ化
	/// </summary>
	public static void InitializeSE(AudioClip clip)
	{
		if (instance == null)
		{
			return;
		}

		instance._InitializeSE(clip);
	}

	/// <summary>
	/// AudioClipをコンテンツ化
	/// </summary>
	public static void InitializeSE(AssetBundle assetBundle, string name)
	{
		if (instance == null)
		{
			return;
		}

		// The clip is added only after the asynchronous load finishes, so a PlaySE for it issued
		// right after this call finds no source.
		instance.StartCoroutine(instance.Load(assetBundle, name));
	}

	private IEnumerator Load(AssetBundle assetBundle, string name)
	{
		var request = assetBundle.LoadAssetAsync(name, typeof(AudioClip));
		yield return request;
		// The as-cast gives null when the loaded asset is missing or is not an AudioClip.
		_InitializeSE(request.asset as AudioClip);
	}

	private void _InitializeSE(AudioClip clip)
	{
		if (seSources == null)
		{
			seSources = new List<AudioSource>();
		}

		//名前重複チェック
		bool isFlag = false;
		// Duplicates are detected by child GameObject name, which is set to the clip name on
		// creation, so a second clip with an already-registered name is ignored.
		int i, listCount = seSources.Count;
		for (i = 0; i < listCount; i++)
		{
			if (seSources[i].name == clip.name)
			{
				isFlag = true;
				break;
			}
		}

		//重複したらリターン
		if (isFlag)
		{
			return;
		}

		//追加
		var gameObject = new GameObject(clip.name);
		// seContent must be assigned; passing false keeps the child's local transform instead of
		// preserving its world position.
		gameObject.transform.SetParent(seContent.transform, false);
		seSources.Add(gameObject.AddComponent<AudioSource>());
		seSources[seSources.Count - 1].clip = clip;
		seSources[seSources.Count - 1].playOnAwake = false;
		seSources[seSources.Count - 1].loop = false;
		// New sources take the stored base volume and the saved SE mute flag, not any rate
		// currently applied to existing sources.
		seSources[seSources.Count - 1].volume = SEVolume;
		seSources[seSources.Count - 1].mute = SaveData.instance.data.muteSEFlag;
	}

	/// <summary>
	/// Rateによる音量設定(BGMも)
	/// </summary>
	public static void SetSoundVolumeRate(float rate)
	{
		// Example: with a stored BGM volume of 0.8 and rate 0.5, the BGM source plays at 0.4;
		// stored values stay unchanged, so SetNormalVolumeSound returns it to 0.8.
		SetSEVolumeRate(rate);
		SetBGMVolumeRate(rate);
	}

	/// <summary>
	/// 通常音量に戻す(BGMも)
	/// </summary>
	public static void SetNormalVolumeSound()
	{
		SetSEVolumeNormal();
		SetBGMVolumeNormal();
	}

	/// <summary>
	/// 指定のBGMを再生
	/// </summary>
	public static void PlayBGM(string name)
	{
		if (instance == null)
		{
			return;
		}

		instance._PlayBGM(name);
	}

	/// <summary>
	/// 指定のBGMを再生
	/// </summary>
	private void _PlayBGM(string name)
	{
		if (bgmSource == null || bgmList == null || bgmList.Count == 0)
		{
			return;
		}

		// 同じBGMが流れていたら処理しない
		if (bgmSource.clip != null && bgmSource.clip.name == name)
		{
			return;
		}

		int i, listCount = bgmList.Count;
		for (i = 0; i < listCount; i++)
		{
			// The first clip in the list with a matching name is used.
			if (bgmList[i].name != name)
			{
				continue;
			}

			bgmSource.Stop();
			bgmSource.clip = bgmList[i];
			bgmSource.Play();
			break;
		}
	}

	/// <summary>
	/// BGMのポーズ
	/// </summary>
	public static void PauseBGM(bool pause)
	{
		if (instance == null)
		{
			return;
		}

		instance._PauseBGM(pause);
	}

	/// <summary>
	/// BGMのポーズ
	/// </summary>
	private void _PauseBGM(bool pause)
	{
		// The early return covers a source already in the requested state; unpausing also starts a
		// stopped source.
		if (bgmSource == null || bgmSource.isPlaying == !pause)
		{
			return;
		}

		if (pause)
		{
			bgmSource.Pause();
		}
		else
		{
			bgmSource.Play();
		}
	}

	/// <summary>
	/// BGMのストップ
	/// </summary>
	public static void StopBGM()
	{
		if (instance == null)
		{
			return;
		}

		instance._StopBGM();
	}

	/// <summary>
	/// BGMのストップ
	/// </summary>
	private void _StopBGM()
	{
		if (bgmSource == null || !bgmSource.isPlaying)
		{
			return;
		}

		bgmSource.Stop();
	}

	/// <summary>
	/// BGMのミュートを設定
	/// </summary>
	public static void SetMuteBGM(bool mute)
	{
		if (instance == null)
		{
			return;
		}

		instance._SetMuteBGM(mute);
	}

	/// <summary>
	/// BGMのミュートを設定
	/// </summary>
	private void _SetMuteBGM(bool mute)
	{
		if (bgmSource == null || bgmSource.mute == mute)
		{
			return;
		}

		bgmSource.mute = mute;
	}

	/// <summary>
	/// BGMの一律音量を設定
	/// </summary>
	public static void SetBGMVolume(float volume)
	{
		if (instance == null)
		{
			return;
		}

		instance._SetBGMVolume(volume);
	}

	/// <summary>
	/// BGMの一律音量を設定
	/// </summary>
	private void _SetBGMVolume(float volume)
	{
		// Saved before the source check, so the value persists even without a BGM source, and it
		// replaces any rate scaling with the plain value.
		BGMVolume = volume;

		if (bgmSource == null || bgmSource.volume == volume)
		{
			return;
		}

		bgmSource.volume = volume;
	}

	/// <summary>
	/// BGMの一律音量を設定
	/// </summary>
	public static void SetBGMVolumeRate(float rate)
	{
		if (instance == null)
		{
			return;
		}

		instance._SetBGMVolumeRate(rate);
	}

	/// <summary>
	/// BGMの一律音量を設定
	/// </summary>
	private void _SetBGMVolumeRate(float rate)
	{
		if (bgmSource == null)
		{
			return;
		}

		// Not saved; the stored base stays, and SetBGMVolumeNormal restores it.
		bgmSource.volume = rate * BGMVolume;
	}

	/// <summary>
	/// BGMの一律音量を通常音量に設定
	/// </summary>
	public static void SetBGMVolumeNormal()
	{
		if (instance == null)
		{
			return;
		}

		instance._SetBGMVolumeNormal();
	}

	/// <summary>
	/// BGMの一律音量を通常音量に設定
	/// </summary>
	private void _SetBGMVolumeNormal()
	{
		if (bgmSource == null ||
			bgmSource.volume == BGMVolume)
		{
			return;
		}

		bgmSource.volume = BGMVolume;
	}

	/// <summary>
	/// 指定のSEを再生
	/// </summary>
	public static void PlaySE(string name)
	{
		if (instance == null)
		{
			return;
		}

		instance._PlaySE(name);
	}

	/// <summary>
	/// 指定のSEを再生
	/// </summary>
	private void _PlaySE(string name)
	{
		if (seSources == null || seSources.Count == 0)
		{
			return;
		}

		int i, clipCount = seSources.Count;
		for (i = 0; i < clipCount; i++)
		{
			// Only the first source whose clip name matches plays, and Play restarts it if it is
			// already playing.
			if (seSources[i].clip == null ||
				seSources[i].clip.name != name)
			{
				continue;
			}

			seSources[i].Play();
			break;
		}
	}

	/// <summary>
	/// 指定のSEを再生
	/// </summary>
	public static void PlaySE(string name, bool checkIsPlay)
	{
		if (instance == null)
		{
			return;
		}

		instance._PlaySE(name, checkIsPlay);
	}

	/// <summary>
	/// 指定のSEを再生
	/// </summary>
	private void _PlaySE(string name, bool checkIsPlay)
	{
		if (seSources == null || seSources.Count == 0)
		{
			return;
		}

		int i, clipCount = seSources.Count;
		for (i = 0; i < clipCount; i++)
		{
			if (seSources[i].clip == null ||
				seSources[i].clip.name != name)
			{
				continue;
			}

			// With checkIsPlay, a source that is still playing is left alone instead of being
			// restarted.
			if (!checkIsPlay || !seSources[i].isPlaying)
			{
				seSources[i].Play();
			}
			break;
		}
	}

	/// <summary>
	/// 指定のSEを再生. A pitch or delay below zero means the default (the source's own pitch, no
	/// delay). Each effect has one source here, so index is not used.
	/// </summary>
	public static void PlaySE(string name, float pitch, float delay, int index)
	{
		// Example: pitch -1 and delay 0.2 play at pitch 1 after 0.2 seconds; when both are
		// negative, the plain path keeps whatever pitch the source already has.
		if (pitch < 0f && delay < 0f)
		{
			PlaySE(name);
			return;
		}

		PlayDelayedSE(name, pitch < 0f ? 1f : pitch, delay < 0f ? 0f : delay);
	}

	/// <summary>
	/// 指定のSEを再生_遅延あり
	/// </summary>
	public static void PlayDelayedSE(string name, float pitch, float delay)
	{
		if (instance == null)
		{
			return;
		}

		instance._PlayDelayedSE(name, pitch, delay);
	}

	/// <summary>
	/// 指定のSEを再生_遅延あり
	/// </summary>
	private void _PlayDelayedSE(string name, float pitch, float delay)
	{
		if (seSources == null || seSources.Count == 0)
		{
			return;
		}

		int i, clipCount = seSources.Count;
		for (i = 0; i < clipCount; i++)
		{
			if (seSources[i].clip == null ||
				seSources[i].clip.name != name)
			{
				continue;
			}

			// The pitch stays on the source afterward, so later plain PlaySE calls for this effect
			// reuse it.
			seSources[i].pitch = pitch;
			seSources[i].PlayDelayed(delay);
			break;
		}
	}

	/// <summary>
	/// ミュートを設定
	/// </summary>
	public static void SetMuteSE(bool mute)
	{
		if (instance == null)
		{
			return;
		}

		instance._SetMuteSE(mute);
	}

	/// <summary>
	/// ミュートを設定
	/// </summary>
	private void _SetMuteSE(bool mute)
	{
		if (seSources == null || seSources.Count == 0)
		{
			return;
		}

		int i, clipCount = seSources.Count;
		for (i = 0; i < clipCount; i++)
		{
			// Affects only existing sources; sources created later read the saved SE mute flag,
			// which this method does not write.
			seSources[i].mute = mute;
		}
	}

	/// <summary>
	/// 全てのSEを同一の音量で再生する	
	/// </summary>
	public static void SetSEVolume(float volume)
	{
		if (instance == null)
		{
			return;
		}

		instance._SetSEVolume(volume);
	}

	/// <summary>
	/// 全てのSEを同一の音量で再生する	
	/// </summary>
	private void _SetSEVolume(float volume)
	{
		// Saved first, as with BGM, and overrides any rate currently applied.
		SEVolume = volume;
		if (seSources == null || seSources.Count == 0)
		{
			return;
		}

		int i, clipCount = seSources.Count;
		for (i = 0; i < clipCount; i++)
		{
			seSources[i].volume = volume;
		}
	}

	/// <summary>
	/// 全てのSEの音量比率を設定する
	/// </summary>
	public static void SetSEVolumeRate(float rate)
	{
		if (instance == null)
		{
			return;
		}

		instance._SetSEVolumeRate(rate);
	}

	/// <summary>
	/// 全てのSEの音量比率を設定する
	/// </summary>
	private void _SetSEVolumeRate(float rate)
	{
		if (seSources == null || seSources.Count == 0)
		{
			return;
		}

		int i, clipCount = seSources.Count;
		for (i = 0; i < clipCount; i++)
		{
			// Example: stored volume 1.0 and rate 0.3 give each source 0.3.
			seSources[i].volume = rate * SEVolume;
		}
	}

	/// <summary>
	/// 全てのSEを通常音量に設定する
	/// </summary>
	public static void SetSEVolumeNormal()
	{
		if (instance == null)
		{
			return;
		}

		instance._SetSEVolumeNormal();
	}

	/// <summary>
	/// 全てのSEを通常音量に設定する
	/// </summary>
	private void _SetSEVolumeNormal()
	{
		if (seSources == null || seSources.Count == 0)
		{
			return;
		}

		int i, clipCount = seSources.Count;
		for (i = 0; i < clipCount; i++)
		{
			seSources[i].volume = SEVolume;
		}
	}
	#endregion
}
