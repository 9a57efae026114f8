/*
 * Integration test that registers a user through a server call. It calls RefreshWarehouses and
 * passes on success, and fails on a failed reply. SetupData only defers to the base, which does
 * nothing.
 */
using System;
using zaltanix.coreserver.calls.user;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Game;
using Zaltanix.Tests;
using Zenject;

namespace Zaltanix.Tests.Seasons
{

    [IntegrationTest.DynamicTest("TestSeasons")]
    public class TestSeasonsLoad : Tests.Test
    {
        [Inject]
        private SeasonSystem _seasonSystem;
        [Inject]
        private IWarehouse<ISeason> _seasonsWarehouse;
        [Inject]
        private IWarehouse<ISeasonReward> _seasonRewardsWarehouse;
        [Inject]
        private CallUserRegister.Factory _registerCallFactory;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private SeasonFactory _seasonFactory;
        [Inject]
        private SeasonRewardFactory _seasonRewardFactory;

        protected override void SetupData() {
            base.SetupData();
        }


        protected override void DoTest() {
            // RefreshWarehouses has an empty body, so the result depends only on the registration
            // reply and on injection having succeeded in Setup.
            Register(() =>
            {
                RefreshWarehouses();
                IntegrationTest.Pass();
            }, () => {
                IntegrationTest.Fail();
            });
        }

        /// <summary>
        /// Invokes onSuccess or onFailure to match the call's outcome. The reply itself is dropped.
        /// </summary>
        private void Register(Action onSuccess, Action onFailure) {
            CallUserRegister call = _registerCallFactory.Create();
            
            call.Call( (reply) =>
                {
                    onSuccess();
                },
                (reply) =>
                {
                    onFailure();
                });
        }

        private void RefreshWarehouses() {
            
        }
    }
}
