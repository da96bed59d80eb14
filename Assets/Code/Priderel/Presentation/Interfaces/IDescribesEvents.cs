/*
 * Classifies a Core.Event as one of the EventType values.
 */
using Priderel.Presentation.Enums;

namespace Priderel.Presentation.Interfaces
{
	public interface IDescribesEvents
	{
		EventType GetEventType(Core.Event ev);
	}
}
