/*
 * Shows the credits one group at a time. Show resets the position, creates the credits presenter
 * on the title screen and hands it AddBlock. Each AddBlock call builds an entry presenter for the
 * next CreditGroup inside that presenter's container and passes AddBlock along as the entry's
 * callback. Hide destroys the presenter and then runs the stored exit callback.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Credits;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class CreditsController : Controller, ICreditsController
    {
        private readonly IPresenterFactory<ICreditsPresenter> _creditsPresenterFactory;
        private readonly IPresenterFactory<ICreditEntryPresenter> _creditEntryPresenterFactory;

        private ICreditsPresenter _presenter;
        public List<CreditGroup> Credits = Game.Data.Credits.Content;
        private Action _exitCallback;

        private int _creditIndex;

        public CreditsController(IPresenterFactory<ICreditsPresenter>creditsPresenterFactory,
              IPresenterFactory<ICreditEntryPresenter> creditEntryPresenterFactory)
        {
            _creditsPresenterFactory = creditsPresenterFactory;
            _creditEntryPresenterFactory = creditEntryPresenterFactory;
        }

        public void Show(Action exitCallback)
        {
            // Resetting the index lets a later Show start again from the first group.
            _creditIndex = 0;
            _exitCallback = exitCallback;
            _presenter = _creditsPresenterFactory.Create(Director.TitleScreen);

            _presenter.Init(AddBlock);
        }

        public void AddBlock()
        {
            // Past the last group (with 3 groups, once the index reaches 3), calls do nothing and
            // end the chain, and an empty list shows no entries.
            if (_creditIndex <= Credits.Count-1)
            {
                var groupList = Credits[_creditIndex];
                _creditIndex++;
                var presenter = _creditEntryPresenterFactory.Create(_presenter.Container);
                presenter.InitCreditEntry(groupList.Title, groupList.Names, AddBlock, groupList.Gutter, _presenter);               
            }
        }

        public void Hide()
        {
            _presenter.Destroy();

            // The exit callback is optional, so a null one is skipped.
            if (_exitCallback != null)
                _exitCallback();
        }

        public void Speedup(bool fast)
        {
            _presenter.ShouldSpeedup = fast;           
        }       
    }
}
