using System;

namespace JALNEDOR.Json
{
	/// <summary>
	/// The base of JALNEDOR's server replies. JALNEDOR.Json is the CF.Json library under its older
	/// name, so a reply of either name is read by either JsonController.
	/// </summary>
	[ Serializable ]
	public class JsonBase : CF.Json.JsonBase
	{
	}
}
