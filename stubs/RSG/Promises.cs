// Stand-in for the RSG promise library's RSG.Promises namespace: AppController imports it and uses none of its
// types, so it only has to exist.
namespace RSG.Promises
{
    internal static class NamespaceMarker
    {
    }
}
