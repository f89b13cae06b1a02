/*
 * Contract for refreshing connection state, with or without supplied credentials.
 */
namespace VSOnlineCE.Core
{
    public interface IConnectionService
    {
        void UpdateState();

        void UpdateState(string login, string password);
    }
}
