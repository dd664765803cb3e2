/*
 * Contract for resolving an API by a method identifier and an API name, and calling it with an
 * object array of arguments.
 */
namespace Helpshift
{
    public interface IWorkerMethodDispacther
    {
        void resolveAndCallApi(string methodIdentifier, string api, object[] args);
    }
}
