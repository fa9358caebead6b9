using UnityEngine;

namespace Cross
{
	/// <summary>
	/// Gives static access to the one live T in the loaded scenes. It is looked up on first use and
	/// again after it is destroyed; with none in the scenes, Instance is null.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		protected static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}
	}
}
