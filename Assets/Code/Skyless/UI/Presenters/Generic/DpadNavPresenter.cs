/*
 * Shows a gamepad hint panel with two text lines, keeping it active only while a gamepad is in use
 * and letting a key toggle it through an Animator bool. Init fills the texts, subscribes to key
 * presses and to the gamepad flag, and stores each subscription so ClearDisposables can end them.
 * Every path shares _isHidden: Activate reads it to decide whether to animate, and
 * PlayHideShowAnimation sets it to the opposite of the state it animates to.
 */
using System;
using System.Collections.Generic;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic {
	public class DpadNavPresenter : Presenter, IDpadNavPresenter {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/DpadNavInfo";
		
		[Inject] private IGameState _gameState;
		[Inject] private IPlayerInput _playerInput;
		[Inject] private IRuntimeInputHandler _runtimeInputHandler;

		public Animator Animator;
		public HyperText HideShowItem;
		public HyperText AllDpads;
		
		/// <summary>
		/// Holds every subscription made in Init; ClearDisposables disposes them and swaps in a
		/// fresh list, so Init can subscribe again afterwards.
		/// </summary>
		private List<IDisposable> _disposable = new List<IDisposable>();

		private bool _isHidden;

		public void Init(string hideShowItem, string allDpads) {
			HideShowItem.text = hideShowItem;
			AllDpads.text = allDpads;
			// Runs before _isHidden is reset below, so it sees whatever value the field already
			// had.
			Activate(_gameState.GamepadActive.Value);

			_disposable.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UIHideInfo).Subscribe(y => {
				// Passing the current hidden flag flips the panel: if hidden it plays Show true,
				// if shown it plays Show false.
				PlayHideShowAnimation(_isHidden);
			}));
			
			_disposable.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UIRightMenu).Subscribe(y => {
				_runtimeInputHandler.SetBottomSelected();
			}));
			
			_disposable.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UIBottomMenu).Subscribe(y => {
				_runtimeInputHandler.SetRightSelected();
			}));

			// GamepadActive is watched twice, once for each value, so switching to a gamepad shows
			// the panel and switching away deactivates it.
			_disposable.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => {
				ShowNotification();
			}));
			
			_disposable.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => {
				HideNotification();
			}));

			_isHidden = false;
		}
		
		private void HideNotification() {
			Activate(false);
		}

		private void ShowNotification() {
			// Marking the panel hidden first lets Activate(true) reach the branch that plays the
			// show animation.
			_isHidden = true;
			Activate(true);
		}

		/// <summary>
		/// With no gamepad the object is deactivated whatever shouldActivate says; otherwise an
		/// animation plays only when the requested state differs from _isHidden.
		/// </summary>
		private void Activate(bool shouldActivate) {
			if (!_gameState.GamepadActive.Value) {
				gameObject.SetActive(false);
				return;
			}
			
			gameObject.SetActive(true);
			if (!_gameState.GamepadActive.Value) {
				PlayHideShowAnimation(false);
				return;
			}
			
			if (_isHidden && shouldActivate) {
				PlayHideShowAnimation(true);
			}

			if (!_isHidden && !shouldActivate) {
				PlayHideShowAnimation(false);
			}
		}

		private void PlayHideShowAnimation(bool show) {
			// Skipped while the event system has a selected object, so the hidden flag stays
			// unchanged in that case.
			if (EventSystem.current.currentSelectedGameObject != null) {
				return;
			}
			if (!_gameState.GamepadActive.Value) {
				gameObject.SetActive(false);
				return;
			}
			_isHidden = !show;
			Animator.SetBool("Show", show);
		}

		public void ClearDisposables() {
			if (_disposable.Count > 0) {
				_disposable.ForEach(x => x.Dispose());
				_disposable = new List<IDisposable>();
			}
		}
		
	}
}
