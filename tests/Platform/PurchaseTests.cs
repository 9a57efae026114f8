using Xunit;
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using zaltanix.coreserver.controllers;
using zaltanix.inapp;
using Zenject;

namespace Zaltanix.Tests.Platform
{
    public class PurchaseTests
    {
        [Fact]
        public void ARealMoneyPurchaseTheStoreLeavesUnpaidFinishesAsNotPaidWithoutReachingTheServer()
        {
            var container = new DiContainer();
            container.Bind<CoreServerSettings>().FromInstance(new CoreServerSettings());
            container.Bind<ServerTimeController>().AsSingle();
            container.Bind<CallFactory>().AsSingle();
            container.Bind<IInAppSystem>().To<InAppSystem>().AsSingle();
            CallInApp finished = null;

            container.Resolve<IInAppSystem>().Purchase(new InAppStaticModel { id = "gems_pack_01", sku = "gems.pack.01" }, "SHOP",
                call => finished = call);

            Assert.NotNull(finished);
            Assert.Equal(ErrorCodes.PurchaseNotPaid, finished.errorCode);
        }
    }
}
