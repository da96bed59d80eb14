/*
 * Five display styles numbered 0 to 4; Default is 0 and so is the enum's default.
 */
namespace Priderel.Presentation.Enums
{
    public enum QualityAppearance
    {
        Default,
        Basic,
        WithLevel,
        WithDescription,
        WithXPBar,
    }
}
