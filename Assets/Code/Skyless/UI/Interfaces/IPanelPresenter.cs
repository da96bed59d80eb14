/*
 * Presenter that sits in a PanelOrder slot, with show and hide, replaceable toggle Actions, and a
 * getter for its hide Action. It is disposable both directly and through IPresenter.
 */
using System;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPanelPresenter : IPresenter, IDisposable
    {
        PanelOrder CurrentLocation { get; set; }
        bool HasSecondary { get; }
        void Show();
        void Hide();
        void SetToggleFunctions(Action show, Action hide);
        Action ReturnHideAction();
    }
}
