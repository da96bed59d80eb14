/*
 * Kinds of possessor a quality may be allowed on, numbered 0 to 6, with Unspecified at 0; it is
 * returned as PossessorType.
 */
namespace Priderel.Interfaces.Enums
{
    public enum QualityAllowedOn
    {
        Unspecified = 0,
        Character = 1,
        QualityAndCharacter = 2,
        Event = 3,
        Branch = 4,
        Persona = 5,
        User = 6
    }
}
