/*
 * Spins this object around its z axis each frame while a flag is on; Start turns the flag on, and
 * the public methods switch it off or back on.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	#region ## Member variable ##
	public const float SPEED = -1f;

	bool start;
	#endregion

	#region ## Method ##
	#region unity method
	void Awake()
	{
		
	}

	void Start()
	{
		start = true;
	}

	void Update()
	{
		if (start)
		{
			// With SPEED at -1, the angle changes by -360 degrees per second, one full turn each
			// second. The x and y angles are forced to 0.
			transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + Time.deltaTime * 360 * SPEED);
		}
	}

	void OnEnable()
	{
		
	}
	#endregion

	public void Stop()
	{
		start = false;
	}

	public void ReStart()
	{
		start = true;
	}

	public void InitStart()
	{
		start = true;
	}

	public void Finish()
	{
		start = false;
	}
	#endregion
}
