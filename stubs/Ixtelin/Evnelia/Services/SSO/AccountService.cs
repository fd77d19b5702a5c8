// Stand-in for the sign-in service: no account server is reached and no password is asked. The
// account is taken as signed in, and the user is set on and cleared from MainStorage.
using System.Threading.Tasks;
using Ixtelin.Context.Service;
using Ixtelin.Emily.Common;
using Ixtelin.Storage;

namespace Ixtelin.Evnelia.Services.SSO
{
    public class AccountService : IAccountService
    {
        public Task SignInAsync(string account)
        {
            Singleton<MainStorage>.Instance.CurrentUser = new IxtelinUser { Account = account };
            return Task.CompletedTask;
        }

        public Task LogoutAsync()
        {
            Singleton<MainStorage>.Instance.CurrentUser = null;
            return Task.CompletedTask;
        }
    }
}
