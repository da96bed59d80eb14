/*
 * Base for the result line types, holding the message text and a flag that QResultPresentation
 * sets for quality changes.
 */
using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class ResultPresentation : IResultPresentation
    {
        public string Message { get; set; }
        public bool IsQualityMessage { get; set;  }
    }
}
