/*
 * Runs matchmaking in a Photon SQL lobby using an effective Elo: the player's Elo plus the streak
 * times the configured streak value. CreateMatch opens a room that publishes this Elo and the
 * arena id as the lobby-visible properties C0 and C1. SearchRival joins a random two-player room
 * whose C0 lies strictly inside the current window and whose C1 equals ArenaId. The constructor
 * sets the window once, and Grow widens it.
 */
using zaltanix.corebase.user;
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Model.Spells;
using Zaltanix.ZombiesWar.User;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using UnityEngine;
using zaltanix.resources;
using Zenject;
using Zaltanix.ZombieWar.Game.Model;

namespace Zaltanix.ZombiesWar.Multiplayer
{
    public class MatchmakingController
    {
        private const int NUM_PLAYERS = 2;
        private const string LOBBY_IDENTIFIER = "zwar";
        private ZombieWarGameStaticModel _gameData;
        private ZombiesWarUserModel _player;

        private int _minElo;
        private int _maxElo;
        private int _eloGrow;
        private int _eloWidthIterations;

        public MatchmakingController(
            ZombieWarGameStaticModel _gameStaticModel,
            ZombiesWarUserModel _userModel)
        {
            _gameData = _gameStaticModel;
            _player = _userModel;
            ResetRules();
        }

        /// <summary>
        /// Set this before calling CreateMatch or SearchRival, since both read it at call time.
        /// </summary>
        public int ArenaId { get; set; }

        protected void ResetRules()
        {
            // Example: Elo 1000, streak 2, streak value 15 and start range 50 give an effective
            // Elo of 1030 and a window of 980 to 1080.
            var config = (ZombieWarConfigModel)_gameData.GetConfiguration();
            var pElo = _player.elo.Value + (_player.streak * config.net_streak_value);
            _minElo = pElo - config.net_start_elo_range;
            _maxElo = pElo + config.net_start_elo_range;
            _eloWidthIterations = config.net_elo_iterations;
            _eloGrow = config.net_elo_grow;
        }

        public void CreateMatch()
        {
            PhotonNetwork.CreateRoom(null, BuildRoomOptions(), new TypedLobby(LOBBY_IDENTIFIER, LobbyType.SqlLobby));
        }

        public void SearchRival()
        {
            PhotonNetwork.JoinRandomRoom(null, NUM_PLAYERS, MatchmakingMode.FillRoom,
                new TypedLobby(LOBBY_IDENTIFIER, LobbyType.SqlLobby), GetSQLFilter());
        }

        /// <summary>
        /// While iterations remain, widens both ends by net_elo_grow and returns true. Once they
        /// are used up, it returns false and leaves the window unchanged. With a grow of 25, the
        /// window above becomes 955 to 1105.
        /// </summary>
        public bool Grow()
        {
            if (_eloWidthIterations > 0)
            {
                _eloWidthIterations--;
                _minElo -= _eloGrow;
                _maxElo += _eloGrow;
                Debug.Log("ELO " + _minElo + " to " + _maxElo + " in arena " + ArenaId);
                return true;
            }

            return false;
        }

        private RoomOptions BuildRoomOptions()
        {
            var config = (ZombieWarConfigModel)_gameData.GetConfiguration();
            
            var pElo = _player.elo.Value + ( _player.streak * config.net_streak_value);
            var roomOptions = new RoomOptions();
            roomOptions.CustomRoomProperties = new Hashtable();
            roomOptions.CustomRoomProperties.Add("C0", pElo);
            roomOptions.CustomRoomProperties.Add("C1", ArenaId);
            // Only the properties listed here are visible to the lobby's SQL filter.
            roomOptions.CustomRoomPropertiesForLobby = new string[2] {"C0", "C1"};
            roomOptions.IsOpen = true;
            roomOptions.IsVisible = true;
            return roomOptions;
        }

        private string GetSQLFilter()
        {
            // The comparisons are strict, so a room exactly at either bound does not match.
            return string.Format("C0 > {0} AND C0 < {1} AND C1={2}", 
                _minElo, 
                _maxElo, 
                ArenaId);
        }
    }
}
