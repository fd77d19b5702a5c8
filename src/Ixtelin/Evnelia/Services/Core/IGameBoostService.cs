using System;
using System.Threading.Tasks;
using Ixtelin.Evnelia.Model.Games;

namespace Ixtelin.Evnelia.Services.Core
{
    public interface IGameBoostService
    {
        event EventHandler<BoostProgressChangedEventArgs> BoostProgressChanged;

        bool CheckIsBoosted();

        /// <summary>
        /// True when a boost also switches to the game desktop, which offers its own way back.
        /// </summary>
        bool CheckGameDesktopEnable();

        /// <summary>
        /// Resumes the processes a boost suspended, reporting progress as it goes.
        /// </summary>
        Task RestoreAsync();
    }
}
