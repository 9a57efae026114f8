/*
 * Task that signs the player in through the authentication system and, after the game login event,
 * links that account to the server user. It authenticates when a PlayerPrefs flag says it
 * succeeded before but the session is not authenticated now, or on the very first try. Otherwise,
 * and when the settings skip social linking, it completes at once. The task completes before any
 * linking, which happens later when LoginOkEvent arrives.
 */
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.kernel;
using Zaltanix.Messaging;
using Zaltanix.Core.Game.Authentication;
using System;
using Zaltanix.Kernel;
using Zenject;

namespace zaltanix.game
{
  public class TaskAuthenticate : taskmanager.Task
  {
    [Inject]
    private IAuthenticationSystem _authenticateSystem;
    [Inject]
    private UserModel _userModel;
    [Inject]
    private CallFactory _callFactory;
    [Inject]
    private IMessageBusGlobalSubscriber _messageBus;

	  [Inject]
    protected CoreServerSettings serverSettings;

    protected override void DoStart()
    {
	    if (serverSettings.AvoidSocialLinking)
	    {
		    Complete ();
		    return;
	    }

			//check to see if we already tried to authenticate
      if (PlayerPrefsX.GetBool("HasBeenAuthenticated", false) && !_authenticateSystem.IsAuthenticated()) {

				_authenticateSystem.Authenticate (OnAuthenticateSuccess, OnAuthenticateFailed);
      } else {

	      if (!PlayerPrefsX.GetBool("HasTriedAuthentication", false)) {
		      // The flag is written before the attempt, so this branch runs at most once even if
		      // the attempt fails.
		      PlayerPrefsX.SetBool("HasTriedAuthentication", true);

		      _authenticateSystem.Authenticate (OnAuthenticateSuccess, OnAuthenticateFailed);
	      } else
	      {
		      Complete();
	      }
      }
    }

    private void OnAuthenticateSuccess(string info)
    {
		// Subscribing only after success limits the link check to authenticated sessions; Complete
		// follows without waiting for the event.
		_messageBus.Subscribe<LoginOkEvent>(OnLoginOk);
      Complete();
    }

    private void OnAuthenticateFailed(string info)
    {
		Complete();
    }
    private void OnLoginOk(IMessageBusEvent message)
	{
    // Unsubscribing first makes the check run once per successful authentication, even if
    // LoginOkEvent is published again.
    _messageBus.UnSubscribe<LoginOkEvent>(OnLoginOk);
		if(!_userModel.IsUserModelLinked)
			{
                   var callCheckLink = this._callFactory.Create<CallCheckLink>();               
                    if (!_authenticateSystem.IsAuthenticated())
                    {
                        return;
                    }
                    callCheckLink.id = _authenticateSystem.GetUserId();
                    callCheckLink.Call (
                    reply => 
                    {
                    }, reply =>
                    {
						// Only a missing-link error leads to creating the link; the success
						// handler and every other error code do nothing.
						if(reply.errorCode == ErrorCodes.SocialNetworkLinkDoesNotExist )
						{
                            var callUpdateLink = this._callFactory.Create<CallUpdateLink>();
                            // Pairs the server user id with the social id and network name from
                            // the authentication system; both replies are ignored.
                            callUpdateLink.idUser = _userModel.id_user;
							callUpdateLink.id = _authenticateSystem.GetUserId();
							callUpdateLink.socialNetwork = _authenticateSystem.SocialNetworkName;
                            callUpdateLink.Call(linkReply => 
                            {
                            }, linkReply => 
                            {
                            }
                            );
						}
					});
			}
	}
  }
}
