using System.Threading.Tasks;

namespace Ixtelin.Context.Service
{
    /// <summary>
    /// Signs a user in and out; the signed-in user is MainStorage.CurrentUser.
    /// </summary>
    public interface IAccountService
    {
        Task SignInAsync(string account);

        Task LogoutAsync();
    }
}
