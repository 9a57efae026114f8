using Xunit;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using zaltanix.inapp;
using Zenject;

namespace Zaltanix.Tests.Platform
{
    [Collection("Engine")]
    public class PurchaseTests
    {
        [Fact]
        public void ARealMoneyPurchaseTheStoreLeavesUnpaidFinishesAsNotPaidWithoutReachingTheServer()
        {
            UnityEngine.Engine.Reset();
            GameScenes.Project(null);
            CallInApp finished = null;

            ProjectContext.Instance.Container.Resolve<IInAppSystem>().Purchase(new InAppStaticModel { id = "gems_pack_01", sku = "gems.pack.01" }, "SHOP",
                call => finished = call);

            Assert.NotNull(finished);
            Assert.Equal(ErrorCodes.PurchaseNotPaid, finished.errorCode);
        }
    }
}
