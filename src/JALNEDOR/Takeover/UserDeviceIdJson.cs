/*
 * A serializable JsonBase payload that holds only a device id string.
 */
using System;
using JALNEDOR.Json;

namespace JALNEDOR.Takeover
{
	[ Serializable ]
	public class UserDeviceIdJson : JALNEDOR.Json.JsonBase
	{
		public string deviceId;
	}
}
