/*
 * Multiplayer callbacks. The implementer supplies new player data and online status. It is
 * notified of initialization, connecting, connection, match creation or joining, per-actor info,
 * all info ready, visual preparation with a PVE variant, all players ready, cancellation, and when
 * to show a cancel button.
 */
namespace Zaltanix.ZombiesWar.Multiplayer
{
    public interface IMultiplayerEvents
    {
        MultiplayerPlayerData RequestNewPlayerData();
        bool IsOnline();
        void OnInitialized();
        void OnConnecting();
        void OnConnected();
        void OnMatchCreated();
        void OnMatchJoined();
        void OnNewInfoForPlayer(int actorNr);
        void OnAllInfoReady();
        void OnStartPreparingVisuals();
        void OnStartPreparingPVEVisuals();
        void OnAllPlayersReady();
        void OnCancelled();
        void OnShowCancelButton();
    }
}
