/*
 * Entity that records a purchase of a quantity at a given time, linked to a character and a
 * partner.
 */
using System;

namespace Priderel.Core
{
    public class FatePurchase : Entity
    {
        public FatePurchase() {
        }

        public virtual DateTime AtDateTime { get; set; }

        public virtual Character Character { get; set; }

        public virtual int Quantity { get; set; }

        public virtual Partner Partner { get; set; }
    }
}
