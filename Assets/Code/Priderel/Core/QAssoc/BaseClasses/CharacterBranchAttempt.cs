namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// A character's failed attempts at a branch's challenges; each makes the next second chance dearer.
	/// </summary>
	public class CharacterBranchAttempt : Entity
	{
		public virtual Branch Branch { get; set; }

		public virtual int Attempts { get; set; }

		public virtual int GetSecondChanceCost()
		{
			// One more than the failures so far: after 2 attempts the cost is 3.
			return Attempts + 1;
		}
	}
}
