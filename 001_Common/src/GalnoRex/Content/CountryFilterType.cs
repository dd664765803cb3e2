/*
 * Names how a country filter applies: none, a blacklist, or a whitelist.
 */
namespace GalnoRex.Content
{
    public enum CountryFilterType
    {
        none,
        blacklist,
        whitelist
    }
}
