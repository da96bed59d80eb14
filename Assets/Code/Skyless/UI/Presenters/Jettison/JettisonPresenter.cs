/*
 * Shows hold occupancy during a jettison as a slider plus "occupied/total" text, and exposes the
 * confirm and cancel clicks as UniRx observables. Initialise must run first, because it stores the
 * hold capacity used as the denominator. The OccupiedHold setter then refreshes the bar. The
 * cancel button stays interactable only when the caller allows it or the occupancy fits.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Messages;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Jettison
{
	public class JettisonPresenter : Presenter, IJettisonPresenter
	{
		public RectTransform ButtonContainer;
		public RectTransform Hold;
		public RectTransform Jettison;
		public Slider HoldPercent;
		public TextMeshProUGUI HoldText;
		public Button ConfirmJettisonButton;
		public Button CancelJettisonButton;
		
		int _hold;
		int _occupiedHold;

		RectTransform IJettisonPresenter.Hold
		{
			get { return Hold; }
		}

		RectTransform IJettisonPresenter.Jettison
		{
			get { return Jettison; }
		}

		RectTransform IJettisonPresenter.ButtonContainer
		{
			get { return ButtonContainer; }
		}
		
		Button IJettisonPresenter.Confirm
		{
			get { return ConfirmJettisonButton; }
			set { ConfirmJettisonButton = value; }
		}
		
		Button IJettisonPresenter.Cancel
		{
			get { return CancelJettisonButton; }
			set { CancelJettisonButton = value; }
		}

		public Dictionary<Quality, int> JettisonItems { get; private set; }

		/// <summary>
		/// Each read wraps the button's click event in a new observable; callers subscribe to it.
		/// </summary>
		public IObservable<Unit> ConfirmJettison
		{
			get { return ConfirmJettisonButton.OnClickAsObservable(); }
		}

		public IObservable<Unit> CancelJettison
		{
			get { return CancelJettisonButton.OnClickAsObservable(); }
		}
		
		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/Jettison/JettisonUI";
			}
		}

		public void Initialise(int hold, bool allowCancel)
		{
			_hold = hold;
			
			// We can't cancel jettisoning if the hold is now over the limit, because there isn't a limit to
			// how many items they can pick up.
			CancelJettisonButton.interactable = allowCancel;
		}

		/// <summary>
		/// Cancel is only possible while the cargo fits: maxHold 10 with 11 occupied disables it,
		/// and 10 occupied enables it.
		/// </summary>
		public void UpdateCanCancel(int maxHold, int occupiedHold)
		{
			CancelJettisonButton.interactable = occupiedHold <= maxHold;
		}

		public override void Dispose()
		{
			Destroy(gameObject);
		}

		public int OccupiedHold
		{
			get { return _occupiedHold; }
			set
			{
				_occupiedHold = value;
				UpdateHoldPercentageBar(_occupiedHold);
			}
		}

		public void UpdateHoldPercentageBar(int occupiedHold)
		{
			// An empty hold gives 0 without dividing; otherwise 3 of 12 gives 0.25.
			if (occupiedHold != 0 )
			{
				HoldPercent.value = (float) occupiedHold / (float) _hold;
			}
			else
			{
				HoldPercent.value = 0.0f;
			}
			
			// The leading String.Empty makes the whole expression string concatenation, giving
			// e.g. "3/12".
			HoldText.text = String.Empty + occupiedHold + "/" + _hold;
		}
	}
}
