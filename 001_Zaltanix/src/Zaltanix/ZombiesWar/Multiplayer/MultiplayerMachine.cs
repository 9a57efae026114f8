/*
 * Coordinates the pre-battle handshake between two Photon clients, or with a local bot, by keeping
 * each player's data and ready flags and raising PlayMaker events. StartMatchmaking stores the
 * local player's data and broadcasts the start event once SetMachineStarted has been called. The
 * other public methods either forward to the matchmaking controller or broadcast further events.
 * Remote data arrives through the PlayerData RPC and ready flags through the Ready RPC, both kept
 * in dictionaries keyed by Photon actor number. Offline battles use the same methods, with
 * PhotonNetwork.offlineMode set and direct calls in place of RPCs.
 */
namespace Zaltanix.ZombiesWar.Multiplayer
{
    using zaltanix.coreserver.calls;
    using Zaltanix.Core.Analytics;
    using Zaltanix.ZombieWar.Game.Model;
    using Zaltanix.ZombieWar.Gameplay;
    using Zaltanix.ZombieWar.Settings;
    using Zaltanix.ZombiesWar.Base;
    using Zaltanix.ZombiesWar.Controllers.Battle;
    using Zaltanix.ZombiesWar.Gameplay;
    using Zaltanix.ZombiesWar.Systems;
    using Zaltanix.ZombiesWar.User;
    using global::ZombiesWar.Systems;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Zenject;

    public class MultiplayerMachine : Photon.MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened instance.
        /// </summary>
        public static MultiplayerMachine instance;

        [Inject] private BattleData _battleConfig;
        [Inject] private ZombieWarGameStaticModel _gameData;
        [Inject(Id = "localplayer")] private ZombiesWarGameDynamicModel _gameDynamicData;
        [Inject(Id = "localplayer")] private ZombiesWarUserModel _player;
        [Inject] private ZombiesWarUserController _userController;
        [Inject] private IAnalyticsProvider _analytics;
        [Inject] private CallFactory _callFactory;
        [Inject] private zaltanix.corebase.GameSettings _gameSettings;
        [Inject] private BotGenerator _botGenerator;
        [Inject] private BattleSystem _battleSystem;

        /// <summary>
        /// Created anew by each Init call, so JoinRandomRoom, CreateRoom and
        /// MaxSearchIterationsReached need Init to have run first.
        /// </summary>
        private MatchmakingController _matchMakingController;

        [SerializeField] public IMultiplayerEvents eventReceiver;
        /// <summary>
        /// Counts the local player too. With the default 2, PlayerData waits for one remote entry
        /// and CheckAllUsersReady waits for two ready flags.
        /// </summary>
        [SerializeField] private int NumberOfPlayersRequired = 2;

        /// <summary>
        /// Each read calls Grow, so reading the property also advances the search. It becomes true
        /// once Grow returns false.
        /// </summary>
        public bool MaxSearchIterationsReached => !_matchMakingController.Grow();

        /// <summary>
        /// Holds remote players only, keyed by actor number; the local player's data lives in
        /// localPlayerData.
        /// </summary>
        private Dictionary<int, MultiplayerPlayerData> playerData = new Dictionary<int, MultiplayerPlayerData>();
        private Dictionary<int, bool> playerReady = new Dictionary<int, bool>();
        private MultiplayerPlayerData localPlayerData;

        /// <summary>
        /// Actor number of the last player whose data arrived; it is 2 after StartBot.
        /// </summary>
        public int LastPlayerRival { get; private set; }
        private bool machineStarted;
        private string arenaId;

        public enum EventType
        {
            INIT,
            CONNECT,
            CONNECTED,
            MATCH_CREATED,
            MATCH_JOINED,
            NEW_INFO,
            ALL_INFO_OK,
            START_VISUALS,
            ALL_READY,
            CANCELLED,
            START_VISUALS_PVE
        };


        /// <summary>
        /// Rebuilds the per-match state and picks the arena variant for matchmaking from the id
        /// given to StartMatchmaking. An id of "-1", or one the static model doesn't know, yields
        /// -1; otherwise the arena's variant is used.
        /// </summary>
        public void Init()
        {
            playerData = new Dictionary<int, MultiplayerPlayerData>();
            playerReady = new Dictionary<int, bool>();

            // In offline mode the same Photon calls run without a server connection.
            if (_battleConfig.IsOnline)
            {
                PhotonNetwork.offlineMode = false;
            }
            else
            {
                PhotonNetwork.offlineMode = true;
            }

            _matchMakingController = new MatchmakingController(_gameData, _player);

            if (arenaId == "-1" || _gameData.GetArena(arenaId) == null)
            {
                _matchMakingController.ArenaId = -1;
            }
            else
            {
                _matchMakingController.ArenaId = _gameData.GetArena(arenaId).variant;
            }
        }

        private void Awake()
        {
            instance = this;
        }

        public void SetMachineStarted()
        {
            machineStarted = true;
        }

        public bool GetMachineStarted()
        {
            return machineStarted;
        }

        /// <summary>
        /// Returns null for an actor with no data yet. The cast throws if the stored object is not
        /// a T, so T must match what RequestNewPlayerData creates.
        /// </summary>
        public T GetPlayerData<T>(int actorNumber) where T : MultiplayerPlayerData
        {
            if (playerData.ContainsKey(actorNumber))
            {
                return (T) playerData[actorNumber];
            }

            return null;
        }

        /// <summary>
        /// Clearing isMessageQueueRunning holds incoming Photon messages, RPCs included, until
        /// ResumeProcessingNetwork sets it again.
        /// </summary>
        internal void StopProcessingNetwork()
        {
            PhotonNetwork.isMessageQueueRunning = false;
        }

        internal void ResumeProcessingNetwork()
        {
            PhotonNetwork.isMessageQueueRunning = true;
        }

        public T GetRivalData<T>() where T : MultiplayerPlayerData
        {
            return GetPlayerData<T>(LastPlayerRival);
        }

        public T GetLocalData<T>() where T : MultiplayerPlayerData
        {
            return (T) localPlayerData;
        }

        /// <summary>
        /// Creates the object that each incoming JSON payload is populated into. An override can
        /// return a derived type so that GetPlayerData&lt;T&gt; can cast to it.
        /// </summary>
        public virtual MultiplayerPlayerData RequestNewPlayerData()
        {
            return new MultiplayerPlayerData();
        }

        /// <summary>
        /// Online, the RPC goes to all clients including this one, so every client marks the same
        /// actor as ready. Offline, Ready is called directly.
        /// </summary>
        public void SendReady()
        {
            if (_battleConfig.IsOnline)
            {
                photonView.RPC("Ready", PhotonTargets.All, PhotonNetwork.player.ID);
            }
            else
            {
                Ready(PhotonNetwork.player.ID);
            }
        }

        [PunRPC]
        public void Ready(int numPlayer)
        {
            if (numPlayer == PhotonNetwork.player.ID)
            {
                playerReady[numPlayer] = true;
            }
            else
            {
                playerReady[numPlayer] = true;
            }

            CheckAllUsersReady();
        }

        /// <summary>
        /// Offline, readiness is reported at once. Online, it needs exactly NumberOfPlayersRequired
        /// entries, all true. With the default 2, flags for actors 1 and 2 both true broadcast the
        /// event, while a single entry returns silently.
        /// </summary>
        private void CheckAllUsersReady()
        {
            if (!_battleConfig.IsOnline)
            {
                PlayMakerFSM.BroadcastEvent("MULTIPLAYER / ALL PLAYERS READY");
                return;
            }

            if (playerReady.Count == NumberOfPlayersRequired)
            {
                foreach (var pair in playerReady)
                {
                    if (pair.Value == false)
                    {
                        return;
                    }
                }

                PlayMakerFSM.BroadcastEvent("MULTIPLAYER / ALL PLAYERS READY");
            }
        }

        /// <summary>
        /// Fills a fresh object from another player's JSON and stores it by actor number, so a
        /// repeat from the same actor overwrites instead of adding. At NumberOfPlayersRequired
        /// minus one entries the remote side is complete: the ready timeout is stopped and ALL DATA
        /// READY is broadcast.
        /// </summary>
        [PunRPC]
        public void PlayerData(int actorNr, string json)
        {
            LastPlayerRival = actorNr;
            var data = RequestNewPlayerData();

            JsonConvert.PopulateObject(json, data);

            playerData[actorNr] = data;

            eventReceiver.OnNewInfoForPlayer(actorNr);

            if (playerData.Count == NumberOfPlayersRequired - 1)
            {
                // Stopping by name works because StartReadyTimeout starts the coroutine by name.
                StopCoroutine("WaitReadyTimeout");
                PlayMakerFSM.BroadcastEvent("MULTIPLAYER / ALL DATA READY");
            }
        }

        /// <summary>
        /// Sends the local data only to the other clients, since this one already holds it, then
        /// checks readiness. Offline, that check alone broadcasts ALL PLAYERS READY.
        /// </summary>
        public void SendLocalData()
        {
            string json = JsonConvert.SerializeObject(localPlayerData);

            photonView.RPC("PlayerData", PhotonTargets.Others, PhotonNetwork.player.ID, json);

            CheckAllUsersReady();
        }

        /// <summary>
        /// Stopping the pending coroutine first makes a repeated call restart the wait, instead of
        /// running two waits that would both broadcast START.
        /// </summary>
        public void StartMatchmaking(MultiplayerPlayerData localPlayerData, string arenaId = "-1")
        {
            this.localPlayerData = localPlayerData;
            this.arenaId = arenaId;

            StopCoroutine("WaitAndStartMachine");
            StartCoroutine("WaitAndStartMachine");
        }

        /// <summary>
        /// Waits at least one frame, then until SetMachineStarted sets the flag, then 0.1 seconds
        /// more before broadcasting.
        /// </summary>
        private IEnumerator WaitAndStartMachine()
        {
            yield return null;

            while (!machineStarted)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);

            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / START");
        }

        public void Disconnect()
        {
            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / DISCONNECT");
        }

        public void FinishBattle()
        {
            PlayMakerFSM.BroadcastEvent("FINISH BATTLE");
        }

        public void Cancel()
        {
            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / CANCEL");
        }

        public bool IsInFinishFlow()
        {
            return _battleConfig.InFinishFlow;
        }

        /// <summary>
        /// Disconnects only when connected, then broadcasts the reset event either way.
        /// </summary>
        public void Reset()
        {
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }

            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / RESET");
        }

        public void CancelSearch()
        {
            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / CANCEL SEARCH");
        }

        public void JoinRandomRoom()
        {
            _matchMakingController.SearchRival();
        }

        public void CreateRoom()
        {
            _matchMakingController.CreateMatch();
        }

        /// <summary>
        /// FightSurvivors keeps the current battle data. Any other mode replaces it with bot-mode
        /// data for the arena and sends the bot-start analytic. Init then runs on the resulting
        /// data, and the bot is fed through PlayerData as actor 2. Its id is prefixed with "BOT-",
        /// and it gets the user's own level, no clan visuals and a fixed clan name. With the
        /// default player count, this also broadcasts ALL DATA READY.
        /// </summary>
        public void StartBot()
        {
            var mode = _battleConfig.GameMode;
            switch (mode)
            {
                case EGameMode.FightSurvivors:
                    break;
                default:
                    var arenaId = _battleConfig.arenaId;
                    var scene = _userController.GetCurrentArenaScene(arenaId);

                    _battleConfig = GameModeGenerator.GenerateBattleDataForArenaBotMode(_battleConfig, arenaId, _botGenerator, scene);
                    _battleSystem.SendArenaBotBattleStartAnalytic(arenaId, _battleConfig.Bot.Id);
                    break;
            }

            Init();

            this.PlayerData(2,
                JsonConvert.SerializeObject(new MultiplayerPlayerData("BOT-" + _battleConfig.Bot.Id, _battleConfig.Bot.Name, _battleConfig.Bot.Elo, "Without clan", _userController.GetUserCurrentLevel(), null)));
        }

        public void ResetSide()
        {
            _battleConfig.MySide = -1;
        }

        /// <summary>
        /// True when ForceBot is set or the streak does not exceed streak_force_bot. With a
        /// threshold of 2, a streak of 2 forces a bot and a streak of 3 does not.
        /// </summary>
        public bool IsBotForced()
        {
            return _battleConfig.ForceBot || !(_player.streak > ((ZombieWarConfigModel)_gameData.GetConfiguration()).streak_force_bot);
        }

        /// <summary>
        /// The event name joins MM, the enum value's name and the current arena variant with
        /// colons, e.g. QUEUE_TIME in variant 3 gives MM:QUEUE_TIME:3.
        /// </summary>
        public void SendMatchmakingAnalytic(System.Enum name, float value)
        {
            _analytics.SendEvent(new DesignEvent("MM:" + name + ":" + _userController.GetCurrentArenaVariant(), null, null, value));
        }

        /// <summary>
        /// Absolute difference, so the order of the players doesn't matter: Elo 1200 against 1150
        /// gives 50.
        /// </summary>
        public int GetEloDelta()
        {
            return Mathf.Abs(GetLocalData<MultiplayerPlayerData>().Elo - GetRivalData<MultiplayerPlayerData>().Elo);
        }

        /// <summary>
        /// Started by name so that PlayerData can stop it. If remote data doesn't arrive within 5
        /// seconds, READY TIMEOUT is broadcast.
        /// </summary>
        public void StartReadyTimeout()
        {
            StartCoroutine("WaitReadyTimeout");
        }

        IEnumerator WaitReadyTimeout()
        {
            yield return new WaitForSeconds(5f);

            PlayMakerFSM.BroadcastEvent("MULTIPLAYER / READY TIMEOUT");
        }

        /// <summary>
        /// Only stores the localization key on the battle data; nothing here opens a dialog.
        /// </summary>
        public void ShowDisconnectedErrorDialog()
        {
            _battleConfig.errorMessage = "UI_PLAYER_DISCONNECTED";
        }

        /// <summary>
        /// Sends the battle-cancel call with no callbacks and ends the battle without a result
        /// right away, without waiting for a reply.
        /// </summary>
        public void AbortMultiplayer()
        {
            var call = _callFactory.Create<CallBattleCancel>();

            call.Call(null, null);

            BattleController.instance.FinishWithoutResult();
        }

        public enum AnalyticMMType
        {
            QUEUE_TIME,
            ELO_DELTA,
            BOT
        }
        /// <summary>
        /// Editor runs get a -dev suffix, so their version string never equals that of a device
        /// build.
        /// </summary>
        public string GetProtocolVersion()
        {
            return ((ZombieWarGameSettings)_gameSettings).NETWORK_PROTOCOL_VERSION + (Application.isEditor ? "-dev" : string.Empty);
        }
    }
}
