/*
 * Base for UI controllers; Zenject injects the director and the alert controller into these
 * properties.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    public abstract class Controller : IController
    {
        [Inject]
        public IUIDirector Director { get; set; }

        [Inject]
        public IAlertController Alerter { get; set; }
    }
}
