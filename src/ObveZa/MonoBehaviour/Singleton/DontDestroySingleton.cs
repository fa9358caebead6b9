using UnityEngine;

namespace ObveZa.MonoBehaviour.Singleton
{
	/// <summary>
	/// A Cross.Singleton that outlives scene loads. When no loaded scene holds one, the first use
	/// makes one on a new object named after the type.
	/// </summary>
	public class DontDestroySingleton<T> : Cross.Singleton<T> where T : UnityEngine.MonoBehaviour
	{
		public static new T Instance
		{
			get
			{
				if(instance == null)
				{
					instance = FindObjectOfType<T>();
					if(instance == null)
					{
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}
	}
}
