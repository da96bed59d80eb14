/*
 * Declares tooltip text lookup for a Quality or a PossessionPresentation, and a color string
 * chosen from an integer enhancement value.
 */
using Priderel.Core;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.UI.FormatHelpers
{
    public interface ITooltipHelper
    {
        string GetTooltipDescription(Quality quality);
        string GetTooltipDescription(PossessionPresentation possession);
        string GetColorForEhancement(int value);
    }
}
