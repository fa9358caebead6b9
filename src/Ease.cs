/// <summary>
/// イージング計算. t is the progress from 0 to 1; the result goes from start at t = 0 to end at
/// t = 1 and is not clamped outside that range.
/// </summary>
public static class Ease
{
	/// <summary>
	/// 4乗で減速する.
	/// </summary>
	public static float OutQuart(float start, float end, float t)
	{
		t -= 1f;
		return -(end - start) * (t * t * t * t - 1f) + start;
	}

	/// <summary>
	/// 2乗で減速する.
	/// </summary>
	public static float OutQuad(float start, float end, float t)
	{
		return -(end - start) * t * (t - 2f) + start;
	}
}
