/*
 * Checks that the service from ServiceLocator tracks boost state from messages on
 * Messenger.Default: a Boosted message sets the state, and both RestoreAsync and a later Restored
 * message clear it.
 */
using System.Threading.Tasks;
using Ixtelin.Evnelia.Model.Games;
using Ixtelin.Evnelia.Services;
using Ixtelin.WPF.Library.MVVM.Messaging;
using Xunit;

namespace MelraZo.Tests
{
    public class GameBoostServiceTests
    {
        [Fact]
        public async Task BoostedMessageStartsTheBoostThatRestoreEnds()
        {
            var service = ServiceLocator.GameBoostService;
            Messenger.Default.Send(new GameBoostAndRestoreNotifyMessage(BoostOrRestoreState.Boosted, false));
            Assert.True(service.CheckIsBoosted());

            await service.RestoreAsync();
            Assert.False(service.CheckIsBoosted());

            Messenger.Default.Send(new GameBoostAndRestoreNotifyMessage(BoostOrRestoreState.Boosted, false));
            // A Restored message alone ends a boost for which RestoreAsync was never called.
            Messenger.Default.Send(new GameBoostAndRestoreNotifyMessage(BoostOrRestoreState.Restored, false));
            Assert.False(service.CheckIsBoosted());
        }
    }
}
