using Priderel.Core.Provider.Config;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Priderel.Template.Resources;
using Skyless.Assets.Code.Skyless.UI.Presenters.Options;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPresenterFactory<out T>
    {
        T Create(Transform transform, string prefabSuffix = "");
        T Create(GameObject transform);
    }
}
