/*
 * Contract for checking internet reachability asynchronously, resolving a promise with true or
 * false.
 */
using RSG;

namespace Common.Download
{
    public interface IInternetReachabilityChecker
    {
        IPromise<bool> CheckReachability();
    }
}
