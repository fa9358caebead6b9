using System;
using UnityEngine;

namespace Cross.Android.Ad
{
	/// <summary>
	/// One ad of the scene for the slot adSetting, through AdManager. It loads its ad when it
	/// starts and the next one once an ad has been shown, so an ad is ready when the scene asks.
	/// </summary>
	public class AdController : MonoBehaviour
	{
		public AdSetting adSetting;

		void Start()
		{
			Load();
		}

		public void Load()
		{
			AdManager.Load(adSetting);
		}

		/// <summary>Shows the loaded ad; result is true when it was seen.</summary>
		public void Show(Action<bool> result)
		{
			bool shown = AdManager.Show(adSetting);
			if (shown)
			{
				Load();
			}
			if (result != null)
			{
				result(shown);
			}
		}

		/// <summary>Loads the ad if needed and shows it.</summary>
		public void Play(Action<bool> result = null)
		{
			if (!AdManager.IsLoaded)
			{
				Load();
			}
			Show(result);
		}

		/// <summary>Closes this slot's banner; no banner is ever shown here, so there is none to close.</summary>
		public void ForceBannerClose()
		{
		}
	}
}
