using System;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    /// <summary>
    /// Declares modal alerts: a basic title and message, or two-button forms with a caption and
    /// Action for the extra button plus a close caption.
    /// </summary>
    public interface IAlertController : IController
    {
        void Basic(string title, string message);
        /// <summary>
        /// withFade picks the fade here, while WithTwoButtonsNoFade takes the same arguments
        /// without that flag.
        /// </summary>
        void WithTwoButtons(string title, string message, string buttonMessage, Action buttonAction,
            string closeButton, bool withFade);
        void WithTwoButtonsNoFade(string title, string message, string buttonMessage, Action buttonAction,
            string closeButton);
    }
}
