/*
 * The explicit values 1 to 3 leave 0 unnamed, so default(ResultMessagePriority) matches no member.
 */
namespace Priderel.Presentation.Enums
{
    public enum ResultMessagePriority
    {
        Headline = 1,
        Standard = 2,
        Hidden = 3
    }
}
