/*
 * Two token passes: ReplaceAllTokens needs a Character, ReplaceSimpleTokens needs only the text.
 */
using Priderel.Core;

namespace Priderel.Presentation.Interfaces
{
    public interface IReplacesTokens
    {
        string ReplaceAllTokens(string text, Character character);
        string ReplaceSimpleTokens(string text);
    }
}
