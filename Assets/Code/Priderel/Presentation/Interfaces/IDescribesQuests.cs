/*
 * Quest helpers: checks whether a quality is complete at a level, strips quest tokens and names
 * objectives.
 */
using Priderel.Core;

namespace Skyless.Assets.Code.Priderel.Presentation.Interfaces
{
    public interface IDescribesQuests
	{
		bool HasBeenCompleted(Quality quality, int level);
		string RemoveQuestTokens(string text);
		 string GetObjectiveName(Quality quality);
	}
}
