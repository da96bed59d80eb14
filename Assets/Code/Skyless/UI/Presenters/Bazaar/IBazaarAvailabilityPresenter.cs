/*
 * Presenter for one bazaar row, set up as a prospect with demand left and the player's owned
 * count, or as a bargain with occupied and max hold. Either setup takes a click Action, increase
 * and decrease Actions and the Quality. Quantities change through the Alter and Update methods and
 * are read back per kind. Prospect tells which kind the row is.
 */
using DG.Tweening;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using TMPro;
using UniRx;
using UnityEngine;
using UIExtensions = UnityEngine.UI.Extensions;
using System;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using UnityEngine.UI;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public interface IBazaarAvailabilityPresenter : IPresenter
    {
        void InitProspect(ProspectPresentation prospectPres, Sprite icon, int demandLeft, int playerOwns, Action onClick, Action increaseItem, Action decreaseItem, Quality quality);
        void InitBargain(BargainPresentation bargainPres, Sprite icon, Action onClick, Action increaseItem, Action decreaseItem, int occupiedHold, int maxHold, Quality quality);
        void UpdateOccupiedHoldStats(int occupiedHold, int maxHold);
        void ControllerIncreaseDecreaseItem(bool increase);
        void CompleteProspect();
        void SetToBuy(bool playerIsBuying, bool isBuyItem);
        /// <summary>
        /// The Alter methods take the step size, the direction, the base price and the player's
        /// current wealth.
        /// </summary>
        void AlterBargainQuantity(int increaseValue, bool increase, int basePrice, int playersCurrentWealth);
        void AlterProspectQuantity(int increaseValue, bool increase, int basePrice, int playersCurrentWealth);
        int ReturnProspectQuantity();
        int ReturnBargainQuantity();
        /// <summary>
        /// A capped prospect quantity is read separately from ReturnProspectQuantity.
        /// </summary>
        int ReturnProspectCappedQuantity();
        void UpdateBargainQuantity(int newAmount);
        /// <summary>
        /// The prospect update also takes the player's amount, while the bargain update takes only
        /// the new amount.
        /// </summary>
        void UpdateProspectQuantity(int newAmount, int playersAmount);
        void SetBuySellButtonInteractability(bool active);
        void DisplayRequirementModal();

        /// <summary>
        /// The transaction button and both row buttons are settable.
        /// </summary>
        Button TransactionBtn { get; set; }
        Button BuyBargRowBtn { get; set; }
        Button SellProspRowBtn { get; set; }
        RectTransform ResultContainer { get; }
        bool CurrentlySelected { get; }
        bool Prospect { get; }
    }
}
