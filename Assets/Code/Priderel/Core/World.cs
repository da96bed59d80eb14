namespace Priderel.Core
{
	public class World : EntityWithName
	{
		/// <summary>
		/// A new World defaults to None, which makes IsStoryNexus true.
		/// </summary>
		public virtual SpecificSite SpecificSite { get; set; }

		/// <returns>True for a world that is not one of the specific sites</returns>
		public virtual bool IsStoryNexus()
		{
			return SpecificSite == SpecificSite.None;
		}
	}
}
