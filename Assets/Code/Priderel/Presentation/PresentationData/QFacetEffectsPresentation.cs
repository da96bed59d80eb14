/*
 * Turns one event quality effect into display data for a character: the quality's id, name, tag,
 * icon, description, nature and category, plus the level the effect shows. That level is chosen by
 * precedence. It starts as the effect's own level, is replaced by an advanced change-by value,
 * then by an advanced set-to value. Last, when the raw level is zero and an exact set-to value
 * exists, that value wins and SetTo is flagged.
 */
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Core.Interfaces;
using UnityEngine;
using Priderel.Presentation;
using Priderel.Presentation.PresentationData;
using Priderel.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.QAssocExtensions;


namespace Skyless.Assets.Code.Priderel.Presentation.PresentationData
{
    public class QFacetEffectsPresentation : EntityPresentation
    {
        /// <summary>
        /// Becomes true only in the zero-level branch below, so an advanced set-to value alone
        /// leaves it false.
        /// </summary>
        public bool SetTo = false;
        public int EffectLevel;
        private int? _changeByAdvance;
        private int? _setToAdvance;
        public int QualityId;
        public string QualityName;
        public string Tag;
        public string ImageName;
        public string Tooltip;
        public string AvailableAtMessage;
        public QFacetEffectsPresentation(EventQEffect qEffect, IPossessesQualities ipq, IStoryFormatter formatter)
            : base(qEffect)
        {
            this.Tag = qEffect.AssociatedQuality.Tag;
            this.EffectLevel = qEffect.Level;
            this._changeByAdvance = qEffect.GetAdvancedChangedBy(ipq);
            this._setToAdvance = qEffect.GetAdvancedSetToExactly(ipq);
            if (this._changeByAdvance.HasValue)
            {
                this.EffectLevel = this._changeByAdvance.Value;
            }
            // Checked after the change-by value, so the set-to value wins when both exist:
            // change-by 3 with set-to 5 shows 5.
            if (this._setToAdvance.HasValue)
            {
                this.EffectLevel = this._setToAdvance.Value;
            }

            // Applies last and overrides both advanced values, but only when the effect's own
            // level is exactly zero.
            if (qEffect.Level == 0)
            {
                if (qEffect.SetToExactly.HasValue)
                {
                    this.SetTo = true;
                    this.EffectLevel = qEffect.SetToExactly.Value;
                }

            }


            this.QualityId = qEffect.AssociatedQuality.Id;
            this.QualityName = qEffect.AssociatedQuality.Name;
            this.ImageName = formatter.GetFacetQEffectIcon(qEffect);
            this.Tooltip = qEffect.AssociatedQuality.Description;
            this.Nature = qEffect.AssociatedQuality.Nature;
            this.Category = qEffect.AssociatedQuality.Category;
        }



        public Nature Nature { get; set; }
        public Category Category { get; set; }

    }

}
