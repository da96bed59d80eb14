/*
 * Seven event kinds numbered 0 to 6 in order, so standard is the default value.
 */
namespace Priderel.Presentation.Enums
{
    public enum EventType
            {
                standard,
                gold,
                silver,
                bronze,
                black,
                red,
                purple
            };
}
