/*
 * Five outcomes of a quality change numbered 0 to 4, with Increased as the default.
 */
namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public enum QualityChangeType
    {
        Increased, Decreased, Gained, Lost, Unaltered
    }
}
