/*
 * Keeps whichever instance awoke last in a static field, returned by GetInstance.
 */
using UnityEngine;

public class UnityObjectSingleton : MonoBehaviour
{
	#region ## Member variable ##
	static Object instance;
	#endregion

	#region ## Method ##
	public static Object GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}
	#endregion
}
