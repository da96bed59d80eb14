/*
 * Entity for a named help text that belongs to a world.
 */
namespace Priderel.Core
{
	public class HelpPage : Entity
	{
		public HelpPage() {
		}
		
		public virtual World World { get; set; }

		public virtual string Name { get; set; }

		public virtual string Text { get; set; }
	}
}
