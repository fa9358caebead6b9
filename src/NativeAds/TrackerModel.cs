using System;

namespace NativeAds
{
	[Serializable]
	public class TrackerModel
	{
		/// <summary>
		/// 種類 (the event, e.g. "impression")
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("type")]
		public string type
		{
			get;
			set;
		}

		/// <summary>
		/// 解析データ (the URL)
		/// </summary>
		[System.Xml.Serialization.XmlText]
		public string data
		{
			get;
			set;
		}
	}
}
