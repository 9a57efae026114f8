/*
 * Receives multiplayer lifecycle callbacks for the menu and turns each one into a status message,
 * a menu call or a change to the shared battle data. Start registers this component as the
 * multiplayer machine's event receiver, so no callbacks reach it before then. OnConnecting clears
 * the side to -1, and whichever of OnMatchCreated or OnMatchJoined runs first claims side 0 or 1.
 * OnNewInfoForPlayer records the rival's actor number, which OnStartPreparingVisuals later uses to
 * read the rival's name and Elo and to send the arena start call after entering scene 2.
 */
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using Zaltanix.ZombiesWar.Gameplay;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using ZombiesWar.Systems;
using Zenject;
using UnityEngine.SceneManagement;

public class MenuMultiplayerEvents : MonoBehaviour, IMultiplayerEvents
{
	[Inject] private zaltanix.kernel.Kernel _kernel;
	[Inject] private BattleData _battleData;
	[Inject] private ZombiesWarMenuProvider _menuProvider;
	[Inject] private CallFactory _callFactory;
	[Inject] private zaltanix.corebase.user.UserController userController;
	[Inject] private BattleData _battleConfig;
	[Inject] private BattleSystem _battleSystem;

	public TextMeshProUGUI text;
	/// <summary>
	/// Rival's actor number as reported by OnNewInfoForPlayer; -1 until that callback runs.
	/// </summary>
	private int rivalNumber = -1;

	void Start()
	{
		MultiplayerMachine.instance.eventReceiver = this;
	}

	public void OnAllInfoReady()
	{
		text.text = "Entrando en la batalla";
	}

	public void OnAllPlayersReady()
	{
		text.text = "Ready!";
		_battleData.IsMatchReady = true;
	}

	public void OnConnected()
	{
		text.text = "Conectado. Buscando partida...";
	}

	public void OnConnecting()
	{
		// Reset so that the next created or joined callback can claim a side.
		_battleData.MySide = -1;
		text.text = "Conectando...";
	}

	public void OnInitialized()
	{
		text.text = "Inicializando red";
	}

	public void OnMatchCreated()
	{
		text.text = "Partida creada, esperando rival";
		// Only the first of the two callbacks sets the side: creating a room gives side 0, so a
		// later join keeps it.
		if(_battleData.MySide == -1)
			_battleData.MySide = 0;
		var mc = ZombiesWarMenuProvider.Instance.GetMenuNow<ArenaMenu>("ArenaMenu");
		mc.OnMatchCreated();
	}

	public void OnMatchJoined()
	{
		var mc = ZombiesWarMenuProvider.Instance.GetMenuNow<ArenaMenu>("ArenaMenu");
		mc.OnRivalFound();
		text.text = "Partida encontrada";
		if (_battleData.MySide == -1)
			_battleData.MySide = 1;
    }

    public void OnShowCancelButton()
    {
	    var mc = ZombiesWarMenuProvider.Instance.GetMenuNow<ArenaMenu>("ArenaMenu");
	    mc.ShowCancelButton();
    }

    public void OnCancelled()
    {
		var mc = ZombiesWarMenuProvider.Instance.GetMenuNow<ArenaMenu>("ArenaMenu");
		mc.OnCancelled();
	}

	public void OnNewInfoForPlayer(int actorNr)
	{
		Debug.Log("Player info received ");
		rivalNumber = actorNr;
	}

	public void OnStartPreparingPVEVisuals()
	{
		var nextMenu = _menuProvider.GetMenuNow<LoadingPVE>("LoadingPVE");
		_kernel.EnterScene(2, nextMenu);
    }

	public void OnStartPreparingVisuals()
	{
		_menuProvider.HideLoadingMenu();
		// Network processing stops before the scene change and the start call that follow.
		MultiplayerMachine.instance.StopProcessingNetwork();

		var nextMenu = _menuProvider.GetMenuNow<StartBattleMenu>("StartBattleMenu");
		var data = MultiplayerMachine.instance.GetPlayerData<MultiplayerPlayerData>(rivalNumber);
		// The local player's values come from the user controller, the rival's from the player
		// data stored under rivalNumber.
		nextMenu.Initialize(userController.GetNick(), userController.GetElo(), data.Name, data.Elo);
		_kernel.EnterScene(2, nextMenu);
		SendStartCall(_battleData);
	}

	private void SendStartCall(BattleData battleData)
	{
		// Only Normal mode sends a start call, choosing the bot or the player-versus-player
		// variant; the other listed modes send none.
		switch (battleData.GameMode)
		{
			case EGameMode.Normal:
				if (battleData.IsBot) SendArenaBotStartCall(battleData);

				else SendArenaStartCall(battleData);

				break;

			case EGameMode.FightSurvivors:
			case EGameMode.SurviveHorde:
			case EGameMode.KillBoss:
				break;
		}
	}

	private void SendArenaStartCall(BattleData battleData)
	{
		_battleSystem.SendArenaMatchStartCall(battleData, rivalNumber);
	}

	private void SendArenaBotStartCall(BattleData battleData)
	{
		_battleSystem.SendArenaBotMatchStartCall(battleData);
	}

	private void SendMapEventStartCall(BattleData battleData)
	{
	}

	public MultiplayerPlayerData RequestNewPlayerData()
	{
		// Always throws, so this component never supplies player data through the interface.
		throw new System.NotSupportedException();
	}

	public bool IsOnline()
	{
		return _battleData.IsOnline;
	}
}
