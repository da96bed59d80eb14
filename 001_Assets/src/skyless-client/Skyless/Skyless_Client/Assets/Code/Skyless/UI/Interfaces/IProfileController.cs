/*
 * Marks the profile panel controller as one of the right-hand side-panel tabs, adding no members
 * of its own.
 */
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IProfileController : IRightHandPanelBaseController
    {}
}
