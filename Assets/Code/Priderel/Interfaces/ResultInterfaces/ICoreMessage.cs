/*
 * Base shape of a result message: text, image, tooltip, headline, script and an optional quality
 * id. GetPresentation takes the formatter that builds its IResultPresentation.
 */
using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Interfaces.ResultInterfaces
{
    public interface ICoreMessage
    {
        string Message { get; set; }
        string ImageTooltip { get; set; }
        string Image { get; set; }
        /// <summary>
        /// Nullable, so having no quality id is distinct from an id of 0.
        /// </summary>
        int? RelevantQualityId { get; set; }
        string Headline { get; set; }
        string Script { get; }

        string ToString();
        string RenderScript();
        IResultPresentation GetPresentation(IResultFormatter formatter);
    }
}
