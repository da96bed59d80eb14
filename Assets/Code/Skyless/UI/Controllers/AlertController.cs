/*
 * Builds modal alert boxes from presenter factories, giving each a title, a message and one or two
 * buttons created inside its button container. Each button click runs a handler that closes the
 * alert and reports AlertBoxClosed to the runtime input handler; the action button first runs a
 * caller-supplied action. Once the buttons are built, the first button is handed to
 * AlertBoxSelection so input starts focused inside the box.
 */
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UniRx;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
	public class AlertController : Controller, IAlertController
	{
		private readonly IPresenterFactory<IAlertMessagePresenter> _messageFactory;
		private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
		private readonly IRuntimeInputHandler _runtimeInputHandler;
		private readonly IUIDirector _director;

		private IAlertMessagePresenter _alertPres;

		public AlertController(IPresenterFactory<IAlertMessagePresenter> messageFactory, IPresenterFactory<IMenuButtonPresenter> buttonFactory, IRuntimeInputHandler runtimeInputHandler)
		{
			_messageFactory = messageFactory;
			_buttonFactory = buttonFactory;
			_runtimeInputHandler = runtimeInputHandler;
		}
		
		
		/// <summary>
		/// The single Close button gets navigation mode None, so directional input cannot move
		/// focus off it.
		/// </summary>
		public void Basic(string title, string message)
		{
			var alert = _messageFactory.Create(Director.Modal);
			alert.Init(title, message);
			
			
			var button = _buttonFactory.Create(alert.ButtonContainer());
			button.ButtonText = "Close";
			button.WhenClickButton.Subscribe(x =>
			{
				CloseAlertBox(alert);
			});
			
			// Navigation is a struct, so it is copied, changed and assigned back; changing a field
			// straight through the property would not compile.
			var temp = button.Button.navigation;
			temp.mode = Navigation.Mode.None;
			button.Button.navigation = temp;
			
			_runtimeInputHandler.AlertBoxSelection(button.Button.gameObject);
		}

		private void CloseAlertBox(IAlertMessagePresenter alert)
		{
			alert.Close();
			_runtimeInputHandler.AlertBoxClosed();
		}

		/// <summary>
		/// Creates the close button first and the action button second. A null or empty label falls
		/// back to "Close" or "Okay". withFade decides whether the action goes through the
		/// director's crossfade.
		/// </summary>
		public void WithTwoButtons(string title, string message, string buttonMessage, System.Action buttonAction, string closeButton, bool withFade)
		{
			var alert = _messageFactory.Create(Director.Modal);
			alert.Init(title, message);
			
			
			var closeMessageButton = _buttonFactory.Create(alert.ButtonContainer());
			closeMessageButton.ButtonText = string.IsNullOrEmpty(closeButton) ? "Close" : closeButton;
			closeMessageButton.WhenClickButton.Subscribe(x =>
			{
				CloseAlertBox(alert);
			});
			
			
			var actionMessageButton = _buttonFactory.Create(alert.ButtonContainer());
			actionMessageButton.ButtonText = string.IsNullOrEmpty(buttonMessage) ? "Okay" : buttonMessage;
			actionMessageButton.WhenClickButton.Subscribe(x =>
			{
				ActionThenClose(buttonAction, alert, withFade);
			});
			
			// Only the left and right links are set here: moving right from close reaches the
			// action button, and moving left from it comes back.
			var temp = closeMessageButton.Button.navigation;
			temp.mode = Navigation.Mode.Explicit;
			temp.selectOnRight = actionMessageButton.Button;
			closeMessageButton.Button.navigation = temp;
			
			var temp2 = actionMessageButton.Button.navigation;
			temp2.mode = Navigation.Mode.Explicit;
			temp2.selectOnLeft = closeMessageButton.Button;
			actionMessageButton.Button.navigation = temp2;
			
			// The close button gets the initial selection, so the action button is reached by
			// moving right.
			_runtimeInputHandler.AlertBoxSelection(closeMessageButton.Button.gameObject);

			_alertPres = alert;
		}
		
		/// <summary>
		/// Same layout, labels and navigation as WithTwoButtons; the action always runs directly,
		/// which matches WithTwoButtons with withFade false.
		/// </summary>
		public void WithTwoButtonsNoFade(string title, string message, string buttonMessage, System.Action buttonAction, string closeButton)
		{
			
			var alert = _messageFactory.Create(Director.Modal);
			alert.Init(title, message);
			
			
			var closeMessageButton = _buttonFactory.Create(alert.ButtonContainer());
			closeMessageButton.ButtonText = string.IsNullOrEmpty(closeButton) ? "Close" : closeButton;
			closeMessageButton.WhenClickButton.Subscribe(x =>
			{
				CloseAlertBox(alert);
			});
			
			
			var actionMessageButton = _buttonFactory.Create(alert.ButtonContainer());
			actionMessageButton.ButtonText = string.IsNullOrEmpty(buttonMessage) ? "Okay" : buttonMessage;
			actionMessageButton.WhenClickButton.Subscribe(x =>
			{
				ActionThenCloseNoFade(buttonAction, alert);
			});
			
			var temp = closeMessageButton.Button.navigation;
			temp.mode = Navigation.Mode.Explicit;
			temp.selectOnRight = actionMessageButton.Button;
			closeMessageButton.Button.navigation = temp;
			
			var temp2 = actionMessageButton.Button.navigation;
			temp2.mode = Navigation.Mode.Explicit;
			temp2.selectOnLeft = closeMessageButton.Button;
			actionMessageButton.Button.navigation = temp2;
			
			_runtimeInputHandler.AlertBoxSelection(closeMessageButton.Button.gameObject);

			_alertPres = alert;
		}

		/// <summary>
		/// With fade, the action is passed to Director.Crossfade with 2 as its first argument
		/// instead of being invoked here. The alert is still closed and AlertBoxClosed reported
		/// straight away, not after the crossfade.
		/// </summary>
		private void ActionThenClose(System.Action actionToExecute, IAlertMessagePresenter alertPresenter, bool withFade)
		{
			if (withFade) Director.Crossfade(2, actionToExecute);
			else actionToExecute.Invoke();
			alertPresenter.Close();
			_runtimeInputHandler.AlertBoxClosed();

		}
		
		private void ActionThenCloseNoFade(System.Action actionToExecute, IAlertMessagePresenter alertPresenter)
		{
			actionToExecute.Invoke();
			alertPresenter.Close();
			_runtimeInputHandler.AlertBoxClosed();
		}
	}
}
