/*
 * Runs the sales test scenes inside the engine against a freshly started game server process and
 * checks their pass or fail results. The constructor resets the engine. Dispose switches the
 * billing store back to refusing payments, resets the engine and stops the server, so each test
 * starts with the store refusing unless it opts in.
 */
using System;
using UnityEngine;
using Xunit;
using Zaltanix.Test.TestSales;
using zaltanix.corebase.user;
using Zenject;

[Collection("Engine")]
public class SalesTests : IDisposable
{
    private readonly GameServerProcess _server = new GameServerProcess();

    public SalesTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        // Payments are refused again before the reset, so a test that turned them on cannot leak
        // paid purchases into the next one.
        BillingStore.AcceptPayments(false);
        Engine.Reset();
        _server.Dispose();
    }

    private static Type[] Installers => new[] { typeof(DiTestSalesInstaller) };

    [Fact]
    public void TheFirstCommitsSalesTestsPassAgainstTheServer()
    {
        BillingStore.AcceptPayments(true);
        EconomyScene.Run(_server.Url, Installers, new[] { typeof(TestPurchaseSale), typeof(TestSequencePurchaseSale) });

        var results = EconomyScene.Results();
        Assert.Equal(2, results.Count);
        // The key is passed as the failure message, so a failing assertion names the scene test
        // that failed.
        Assert.All(results, r => Assert.True(r.Value, r.Key));
    }

    [Fact]
    public void ASaleTheStoreLeavesUnpaidIsNotGranted()
    {
        var container = EconomyScene.Run(_server.Url, Installers, new[] { typeof(TestPurchaseSale) });

        // Payments were never accepted in this test, so the sale must report failure.
        Assert.False(EconomyScene.Results()["TestPurchaseSale"]);
        // The 50 gems held at the start are unchanged, which shows the unpaid sale granted
        // nothing.
        Assert.Equal(50, container.Resolve<UserModel>("localplayer").resources["gems"].Value);
    }
}
