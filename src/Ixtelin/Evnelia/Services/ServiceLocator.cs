using Ixtelin.Context.Service;
using Ixtelin.Evnelia.Services.Core;
using Ixtelin.Evnelia.Services.SSO;

namespace Ixtelin.Evnelia.Services
{
    public static class ServiceLocator
    {
        public static IGameBoostService GameBoostService { get; } = new GameBoostService();

        public static IAccountService AccountService { get; } = new AccountService();
    }
}
