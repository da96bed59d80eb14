using System.Collections.Generic;
using System.Linq;

namespace Priderel.Core
{
	public class Branch : EntityWithName
	{
		public virtual string Description { get; set; }

		public virtual string Image { get; set; }

		public virtual string ButtonText { get; set; }

		public virtual int ActionCost { get; set; }

		public virtual int CurrencyCost { get; set; }

		public virtual int Ordering { get; set; }

		public virtual Event ParentEvent { get; set; }

		/// <summary>The result when no challenge is failed... or when the branch has no challenge</summary>
		public virtual Event DefaultEvent { get; set; }

		/// <summary>The result when the branch's challenges are passed</summary>
		public virtual Event SuccessEvent { get; set; }

		public virtual Event RareDefaultEvent { get; set; }

		/// <summary>Percent chance of RareDefaultEvent in place of DefaultEvent</summary>
		public virtual int RareDefaultEventChance { get; set; }

		public virtual Event RareSuccessEvent { get; set; }

		/// <summary>Percent chance of RareSuccessEvent in place of SuccessEvent</summary>
		public virtual int RareSuccessEventChance { get; set; }

		public virtual List<QAssoc.BranchQRequirement> QualitiesRequired { get; set; } = new List<QAssoc.BranchQRequirement>();

		public virtual IEnumerable<Event> ResultEvents
		{
			get
			{
				return new[] { DefaultEvent, SuccessEvent, RareDefaultEvent, RareSuccessEvent }.Where(x => x != null);
			}
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
