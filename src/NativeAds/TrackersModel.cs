using System;

namespace NativeAds
{
	/// <summary>
	/// The ad's Trackers element: one Tracker per event, each an URL to call when it happens.
	/// </summary>
	[Serializable]
	public class TrackersModel
	{
		/// <summary>
		/// 解析データ
		/// </summary>
		[System.Xml.Serialization.XmlElement("Tracker")]
		public System.Collections.Generic.List<TrackerModel> Trackers
		{
			get;
			set;
		}
	}
}
