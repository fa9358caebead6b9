namespace ObveZa.MonoBehaviour
{
	/// <summary>
	/// The ObveZa base for components; it adds nothing to the engine's MonoBehaviour.
	/// </summary>
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
	}
}
