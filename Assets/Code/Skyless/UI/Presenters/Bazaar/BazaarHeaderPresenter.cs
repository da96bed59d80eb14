/*
 * Shows a single header line in the bazaar by writing the given string into its text field.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public class BazaarHeaderPresenter : Presenter, IBazaarHeaderPresenter
    {
        public TextMeshProUGUI Header;

        public void Initialize(string header)
        {
            Header.text = header;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Bazaar/BazaarHeader";
    }
}
