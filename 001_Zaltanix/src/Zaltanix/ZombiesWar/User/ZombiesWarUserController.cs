/*
 * Wraps the user model with game rules for squads, arenas and free trucks. Squad edits go through
 * GetSquad and SetSquadMember, which rebuild every squad to the configured preset count and size
 * when a squad is missing or short. Edits mark the data as modified, so SaveSquad sends all squads
 * to the server in one call. The arena helpers derive the unlocked variant from statistics
 * progress and resolve scene names. The free-truck helpers subscribe to, read and clamp the
 * reactive FreeTrucks value.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Server;

namespace Zaltanix.ZombiesWar.User
{
    public class ZombiesWarUserController : UserController
    {
        [Inject]
        ZombieWarGameStaticModel _staticModel;

        [Inject]
        CallFactory _callFactory;

        [Inject]
        StatisticsSystem _statisticsSystem;

        /// <summary>
        /// Set by squad edits and index changes. SaveSquad clears it before sending, so a failed
        /// call reports false without setting it again.
        /// </summary>
        protected bool squadModified;

        public int CurrentSquadIndex
        {
            get
            {
                return UserModel.CurrentSquadIndex;
            }
            // Assigning the current index again does not mark the squads as modified.
            set
            {
                if( value != UserModel.CurrentSquadIndex )
                {
                    UserModel.CurrentSquadIndex = value;
                    squadModified = true;
                }
            }
        }
        public ZombiesWarUserModel UserModel
        {
            get
            {
                return (ZombiesWarUserModel)View.Model;
            }
        }

        public string[] CurrentSquad
        {
            get
            {
                return UserModel.CurrentSquad;
            }
        }

        /// <summary>
        /// Copies each old squad into a new array of squad_size, keeping members up to the shorter
        /// length. With size 5, an old squad of 3 gets two null slots, and one of 6 loses its last
        /// member. Presets for which getSquad returns null become all-null squads.
        /// </summary>
        protected void RegenerateAllSquads()
        {
            string[][] newSquads = new string[ _staticModel.config["config"].squad_presets ][];
            for( int i = 0; i < _staticModel.config["config"].squad_presets; i++ )
            {
                newSquads[i] = new string[ _staticModel.config["config"].squad_size ];
                if( UserModel.getSquad(i) != null )
                {
                    for( int j = 0; j < UserModel.getSquad(i).Length && j < _staticModel.config["config"].squad_size; j++ )
                    {
                        newSquads[i][j] = UserModel.getSquadMember(i,j);
                    }
                }
            }

            UserModel.setAllSquads(newSquads);
        }

        #region Squads

        public void SetSquadMember( int squadNumber, int squadPosition, string characterId )
        {
            string[] squad = GetSquad(squadNumber);
            // A short squad is rebuilt first so that any squadPosition up to squad_size - 1 fits.
            if( squad.Length < _staticModel.config["config"].squad_size )
            {
                RegenerateAllSquads();
            }

            UserModel.setSquadMember(squadNumber, squadPosition, characterId);
            squadModified = true;
                       
        }

        public string[] GetSquad( int squadNumber )
        {
            string[] squad = UserModel.getSquad(squadNumber);
            if( squad == null )
            {
                RegenerateAllSquads();
                squad = UserModel.getSquad(squadNumber);
            }

            return squad;
        }

        /// <summary>
        /// When nothing has changed, success is reported at once without a server call.
        /// </summary>
        public void SaveSquad(Action<bool> onResult = null)
        {
            if( squadModified == true )
            {
                squadModified = false;
                CallUpdateSquads _call = _callFactory.Create<CallUpdateSquads>();
                _call.squads = UserModel.squads;
                _call.Call(
                    (CallBase req) => {
                        if (onResult != null)
                        {
                            onResult(true);
                        }
                    },
                    (CallBase req) => {
                        if (onResult != null)
                        {
                            onResult(false);
                        }
                    }
                    );
            }else
            {
                if (onResult != null)
                {
                    onResult(true);
                }
            }
        }

        #endregion

        #region Arenas

        /// <summary>
        /// Each arena whose statistic progress exceeds complete_amount, and whose variant is at
        /// least the best so far, raises the result to its variant plus one. The result is then
        /// clamped to the arena count minus one. With variants 0, 1 and 2 and the first two
        /// complete, the result is 2; with all three complete, 3 clamps to 2. With no arenas the
        /// upper bound is -1, and Mathf.Clamp returns -1.
        /// </summary>
        public int GetCurrentArenaVariant()
        {
            int variant = 0;
            int variants = 0;
            foreach(string arena in _staticModel.Arenas)
            {
                variants++;
                ArenaStaticModel arenaStaticModel = _staticModel.GetArena(arena);
                if( arenaStaticModel != null )
                {
                    if( _statisticsSystem.GetProgressValue(arenaStaticModel.statistic) > arenaStaticModel.complete_amount && arenaStaticModel.variant >= variant )
                    {
                        variant = arenaStaticModel.variant + 1;
                    }
                }
            }
            variant = Mathf.Clamp(variant, 0, variants - 1);
            return variant;
        }

        public string GetCurrentArenaScene(string arenaId)
        {
            ArenaStaticModel arenaStaticModel = _staticModel.GetArena(arenaId);
            if( arenaStaticModel != null )
            {
                return arenaStaticModel.scene;
            }

            // Unknown arena ids fall back to a fixed scene name.
            return "BattleZone1";
        }

        #endregion

        #region Free Trucks

        /// <summary>
        /// Subscribing to the free trucks UniRx value.
        /// </summary>
        /// <param name="lambda">Callback for value changes.</param>
        public IDisposable SubscribeFreeTrucks( Action<int> lambda )
        {
            // Returns null, with nothing subscribed, when the model or its FreeTrucks value is
            // missing. Otherwise the subscription is also kept in localSubscriptions.
            if( UserModel == null || UserModel.FreeTrucks == null )
            {
                return null;
            }

            IDisposable subscription = UserModel.FreeTrucks.Subscribe( lambda );
            localSubscriptions.Add( subscription );
            return subscription;
        }

        public int GetFreeTrucks()
        {
            return UserModel.FreeTrucks.Value;
        }

        public void SetFreeTrucks(int value )
        {
            if( UserModel == null )
            {
                return;
            }

            // Clamped to the trucks resource: with 3 trucks, 5 becomes 3 and -1 becomes 0.
            UserModel.FreeTrucks.Value = Mathf.Clamp(value, 0, UserModel.resources["trucks"].Value);
        }

        #endregion
    }
}
