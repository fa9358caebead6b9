using System;

namespace JALNEDOR.Json
{
	/// <summary>
	/// CF.Json.JsonController under its older name: made, it sends the request at once (fields
	/// given as key, value, ...), and success gets the reply read as T, or failure runs.
	/// </summary>
	public class JsonController<T> : CF.Json.JsonController<T> where T : CF.Json.JsonBase
	{
		public JsonController( string url, Action<T> success, Action failure, params object[] parameter )
			: base( url, success, failure, parameter )
		{
		}
	}
}
