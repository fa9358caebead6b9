using System;
using UnityEngine;

namespace JALNEDOR.Takeover
{
	/// <summary>
	/// A platform account used to carry a player to another device (Facebook...). Its sign-in is
	/// the platform's social log-in, which refuses here: SignIn answers an empty id and UserId
	/// stays empty.
	/// </summary>
	public class TakeoverPlatformBase
	{
		public TakeoverType takeoverType;

		public TakeoverPlatformBase ( TakeoverType takeoverType )
		{
			this.takeoverType = takeoverType;
		}

		/// <summary>
		/// The signed-in user's id on the platform; empty when not signed in.
		/// </summary>
		public string UserId { get; protected set; } = string.Empty;

		public virtual void SignIn ( Action<string> result )
		{
			Debug.Log ( "[sign-in] " + takeoverType + " refused" );
			UserId = string.Empty;
			if ( result != null ) {
				result ( UserId );
			}
		}
	}
}
