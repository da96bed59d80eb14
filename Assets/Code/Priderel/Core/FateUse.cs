/*
 * Entity that records a use of a quantity at a given time and for a purpose, linked to a like, a
 * branch and a character, with four integer fields.
 */
using System;

namespace Priderel.Core
{
	public class FateUse : Entity
	{
		public FateUse() {
		}
		
		public virtual Like Like { get; set; }
		
		public virtual Branch Branch { get; set; }

        public virtual Character ForCharacter { get; set; }

        public virtual int Quantity { get; set; }

        public virtual CurrencyUsePurpose ForPurpose { get; set; }

        public virtual DateTime AtDateTime { get; set; }

        public virtual int Persuasive { get; set; }
        public virtual int Dangerous { get; set; }
        public virtual int Watchful { get; set; }
        public virtual int Shadowy { get; set; }
    }
}
