/*
 * Takes a method identifier, an API string and an argument array in one call.
 */
namespace Helpshift {
    public interface IWorkerMethodDispatcher {
        void resolveAndCallApi(string methodIdentifier, string api, object[] args);
    }
}
