/*
 * PlayMaker state actions that drive Photon networking from an FSM. ConnectToPhoton applies send
 * rates, a user id and message processing, then starts a connection unless offline mode is on. The
 * other actions either read or change the current room, or forward to the MultiplayerMachine
 * singleton to join, create, signal readiness or send local data. Every action does its work in
 * OnEnter and calls Finish right away, so none of them waits for a network result. SaveRoomName
 * and CloseRoom read PhotonNetwork.room without a null check, so they expect the client to already
 * be in a room.
 */
namespace HutongGames.PlayMaker.Actions
{
    using UnityEngine;
    using Zaltanix.ZombiesWar.Multiplayer;

    [ActionCategory("Zaltanix/Photon")]
    public class ConnectToPhoton : FsmStateAction
    {

        public FsmInt sendRate;
        public FsmString version;

        public override void OnEnter()
        {


            Application.runInBackground = true;
            // Both the general send rate and the serialize rate take the same sendRate value.
            PhotonNetwork.sendRate = sendRate.Value;
            PhotonNetwork.sendRateOnSerialize = sendRate.Value;
            PhotonNetwork.isMessageQueueRunning = true;
            PhotonNetwork.AuthValues = new AuthenticationValues { UserId = Time.realtimeSinceStartup.ToString() };

            // In offline mode no connection is started, but the settings above are still applied.
            if (!PhotonNetwork.offlineMode)
            {
                PhotonNetwork.ConnectUsingSettings(version.Value);
            }

            Finish();


        }

    }

    [ActionCategory("Zaltanix/Photon")]
    public class SaveRoomName : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmString roomName;

        public override void OnEnter()
        {
            roomName.Value =PhotonNetwork.room.Name;
            Finish();
        }

    }


    [ActionCategory("Zaltanix/Photon")]
    public class CloseRoom : FsmStateAction
    {

        public override void OnEnter()
        {
           
            PhotonNetwork.room.IsVisible=false;

            Finish();
        }

    }

    [ActionCategory("Zaltanix/Photon")]
    public class SearchRival : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmString arena;
        public override void OnEnter()
        {


            MultiplayerMachine.instance.JoinRandomRoom();

            Finish();

        }

    }

    [ActionCategory("Zaltanix/Photon")]
    public class CreateMatch : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmString arena;
        public FsmInt expectedMaxPlayers;


        public override void OnEnter()
        {

            // If the client is already in a room, nothing is created and the action just finishes.
            if (PhotonNetwork.room == null)
            {
                MultiplayerMachine.instance.CreateRoom();
            }

            Finish();

        }

    }
    [ActionCategory("Zaltanix/Photon")]
    public class Ready : FsmStateAction
    {

        public override void OnEnter()
        {
            // PhotonTargets.All includes the sender, so the local client also runs Ready with its
            // own player ID, as SendReady does.
            MultiplayerMachine.instance.photonView.RPC("Ready", PhotonTargets.All, PhotonNetwork.player.ID);
            Finish();
        }

    }

    [ActionCategory("Zaltanix/Photon")]
    public class SendDataToRivals : FsmStateAction
    {

        public override void OnEnter()
        {
            MultiplayerMachine.instance.SendLocalData();
            Finish();
        }

    }
}
