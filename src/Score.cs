/*
 * Eases a label toward currentValue, closing half the gap each frame.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
	public UILabel numberLabel;

	public int currentValue;

	private float workValue;

	private void Start()
	{
	}

	private void Update()
	{
		workValue += ((float)currentValue - workValue) * 0.5f;
		// Snaps once within one unit, and at once when the value falls.
		if ((float)currentValue - 1f <= workValue)
		{
			workValue = currentValue;
		}
		numberLabel.text = ((int)workValue).ToString();
	}
}
