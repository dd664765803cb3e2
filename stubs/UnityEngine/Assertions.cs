// Stand-in for UnityEngine.Assertions: the namespace the game's combat scripts import; they call none of its
// members.
namespace UnityEngine.Assertions
{
	/// <summary>Unity's assertion methods; none is called.</summary>
	public static class Assert
	{
	}
}
