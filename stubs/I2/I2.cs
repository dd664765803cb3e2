// Stand-in for the I2 Localization plug-in: the game imports its namespace and uses none of its types.
namespace I2.Loc
{
	internal static class Namespace { }
}
