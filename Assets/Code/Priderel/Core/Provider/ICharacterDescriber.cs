/*
 * Produces a string of adjectives that describes a given character.
 */
namespace Priderel.Core.Provider
{
    public interface ICharacterDescriber
    {
        string GetCharacterAdjectives(Character c);
    }
}
