// Stand-in for the game store client: no store server is reached. The user's language is written
// to the app's log, and the regions and currency come from the cultures this machine knows.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ixtelin.Context.Service;
using Ixtelin.Evnelia.Services;

namespace Ixtelin.GameStore
{
    public class GameStoreClientEx
    {
        /// <summary>
        /// The store would ask the account service for the signed-in user's token.
        /// </summary>
        public GameStoreClientEx(IAccountService accountService)
        {
        }

        public Task SetUserLastLanguage(string language)
        {
            UtilityHelper.PrintLog(string.Format("[GameStore] last language: {0}", language));
            return Task.CompletedTask;
        }

        public static List<RegionInfo> GetAllRegionInfos()
        {
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(c => new RegionInfo(c.Name))
                .GroupBy(r => r.Name)
                .Select(g => g.First())
                .ToList();
        }

        public static RegionInfo GetCurrentCurrencyInfo()
        {
            return RegionInfo.CurrentRegion;
        }
    }
}
