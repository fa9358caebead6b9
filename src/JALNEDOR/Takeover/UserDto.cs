/*
 * A serializable JsonBase user record with a numeric id, a name and an icon id.
 */
using System;
using JALNEDOR.Json;

namespace JALNEDOR.Takeover
{
	[ Serializable ]
	public class UserDto : JALNEDOR.Json.JsonBase
	{
        public int    id;
		public string name;
		public int    iconId;
    }
}
