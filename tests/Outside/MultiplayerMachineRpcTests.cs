/*
 * Checks how MultiplayerMachine handles the PlayerData RPC sent through its photonView. Sent to
 * Others it must not run on this client; sent to All it runs here with the actor number and JSON
 * given. A Receiver implementing IMultiplayerEvents records each actor number passed to
 * OnNewInfoForPlayer, and its other callbacks do nothing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Zaltanix.ZombiesWar.Multiplayer;

namespace Zaltanix.Tests.Outside
{
    [Collection("Engine")]
    public class MultiplayerMachineRpcTests
    {
        private class Receiver : IMultiplayerEvents
        {
            /// <summary>
            /// Actor numbers in the order OnNewInfoForPlayer received them.
            /// </summary>
            public readonly List<int> NewInfo = new List<int>();
            public MultiplayerPlayerData RequestNewPlayerData() => new MultiplayerPlayerData();
            public bool IsOnline() => true;
            public void OnInitialized() { }
            public void OnConnecting() { }
            public void OnConnected() { }
            public void OnMatchCreated() { }
            public void OnMatchJoined() { }
            public void OnNewInfoForPlayer(int actorNr) => NewInfo.Add(actorNr);
            public void OnAllInfoReady() { }
            public void OnStartPreparingVisuals() { }
            public void OnStartPreparingPVEVisuals() { }
            public void OnAllPlayersReady() { }
            public void OnCancelled() { }
            public void OnShowCancelButton() { }
        }

        [Fact]
        public void PlayerDataSentToAllRunsTheRpcHereWithTheArgumentsSentAndToOthersDoesNot()
        {
            Engine.Reset();
            var machine = Engine.CreateSceneObject<MultiplayerMachine>();
            var receiver = new Receiver();
            machine.eventReceiver = receiver;
            // The player data goes out as Json.NET text in the RPC's second argument, so the
            // machine must deserialize it for GetPlayerData below to return the name and Elo.
            var json = JsonConvert.SerializeObject(new MultiplayerPlayerData("u2", "Rival", 1100, "Clan", 4, null));

            // Others excludes the local client, so actor 3 never reaches the receiver.
            machine.photonView.RPC("PlayerData", PhotonTargets.Others, 3, json);
            Assert.Empty(receiver.NewInfo);

            // With All the RPC runs locally: actor 2 is recorded, becomes LastPlayerRival, and its
            // data is stored under 2.
            machine.photonView.RPC("PlayerData", PhotonTargets.All, 2, json);
            Assert.Equal(new[] { 2 }, receiver.NewInfo);
            Assert.Equal(2, machine.LastPlayerRival);
            Assert.Equal("Rival", machine.GetPlayerData<MultiplayerPlayerData>(2).Name);
            Assert.Equal(1100, machine.GetPlayerData<MultiplayerPlayerData>(2).Elo);
        }
    }
}
