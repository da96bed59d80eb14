/*
 * Represents a user that holds quality possessions in one lazily created list and answers every
 * quality query by passing that list, and usually this user as the possessor, to the
 * QAssocExtensions methods. Construction stamps CreatedAt from the shared clock. Reading and
 * changing qualities share the same list, so an effect enacted through EnactQEffect shows up in
 * the level queries that follow. The user also records its contact and social-network identifiers
 * and a default privilege level.
 */
using System;
using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.QAssocExtensions;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core
{
	/// <summary>The player behind the characters; holds the qualities allowed on a user (meta qualities)</summary>
	public class User : EntityWithName, IPossessesQualities
	{
		private List<BaseQPossession> _qualitiesPossessedList;

		public User()
		{
			// Both constructors pass through here, because the named constructor chains to this
			// one, so every new user has a creation time; assigning CreatedAt later replaces it.
			CreatedAt = Provider.Clock.Instance.Now();
		}

		public User(string name)
			: this()
		{
			Name = name;
		}

		public virtual string EmailAddress { get; set; }

		public virtual DateTime CreatedAt { get; set; }

		public virtual DateTime? LastActiveAt { get; set; }

		public virtual PrivilegeLevel DefaultPrivilegeLevel { get; set; }

		public virtual long? TwitterId { get; set; }

		public virtual long? FacebookId { get; set; }

		public virtual List<BaseQPossession> QualitiesPossessedList
		{
			// The getter never returns null: a missing or nulled list is replaced by a new empty
			// one, which is kept.
			get { return _qualitiesPossessedList ?? (_qualitiesPossessedList = new List<BaseQPossession>()); }
			set { _qualitiesPossessedList = value; }
		}

		public virtual bool IsLinkedToFacebook()
		{
			return FacebookId.HasValue;
		}

		public virtual bool IsLinkedToTwitter()
		{
			return TwitterId.HasValue;
		}

		public virtual QualityAllowedOn PossessorType
		{
			get { return QualityAllowedOn.User; }
		}

		public virtual IEnumerable<BaseQPossession> QualitiesPossessed
		{
			// Exposes the same list object as QualitiesPossessedList, not a copy.
			get { return QualitiesPossessedList; }
		}

		public virtual int OwnQualitiesCount
		{
			// Counts only possessions with a level above zero; entries at level 0 stay in the list
			// but are not counted.
			get { return QualitiesPossessedList.FindAll(x => x.Level > 0).Count; }
		}

		public virtual bool IsQualityAllowedOnThis(Quality q)
		{
			// Accepts a quality only when its AllowedOn equals User, so qualities allowed on other
			// possessor types are refused.
			return q.AllowedOn == PossessorType;
		}

		public virtual bool HasQualityAtAll(Quality q)
		{
			return QualitiesPossessedList.HasQualityAtAll(q);
		}

		public virtual int GetUnmodifiedQualityLevel(Quality q)
		{
			// The unmodified and effective reads, along with the level comparisons below, all go
			// to extension methods over the list, with this user passed as the possessor wherever
			// the method takes one.
			return QualitiesPossessedList.GetUnmodifiedQualityLevel(q, this);
		}

		public virtual int GetUnmodifiedQualityLevel(int qualityId)
		{
			return QualitiesPossessedList.GetUnmodifiedQualityLevel(qualityId, this);
		}

		public virtual int GetEffectiveQualityLevel(Quality q)
		{
			return QualitiesPossessedList.GetEffectiveQualityLevel(q, this);
		}

		public virtual int GetEffectiveQualityLevel(string qualityName)
		{
			return QualitiesPossessedList.GetEffectiveQualityLevel(qualityName, this);
		}

		public virtual int GetEffectiveQualityLevel(int qualityId)
		{
			return QualitiesPossessedList.GetEffectiveQualityLevel(qualityId, this);
		}

		public virtual bool HasQualityAtLevelOrHigher(Quality q, int minLevel)
		{
			return QualitiesPossessedList.HasEffectiveQualityAtLevelOrHigher(q, minLevel, this);
		}

		public virtual bool HasQualityAtLevelOrLower(Quality quality, int maxLevel)
		{
			return QualitiesPossessedList.HasEffectiveQualityAtLevelOrLower(quality, maxLevel, this);
		}

		public virtual bool HasQualityAtExactLevel(Quality q, int level)
		{
			return QualitiesPossessedList.HasEffectiveQualityAtExactLevel(q, level, this);
		}

		public virtual bool QualitiesIdenticalWith(IPossessesQualities ihq)
		{
			return QualitiesPossessedList.QualitiesIdenticalWith(ihq);
		}

		public virtual int GetQualityXP(Quality q)
		{
			return QualitiesPossessedList.GetQualityXP(q);
		}

		public virtual IQualityChangeMessage EnactQEffect(IQEffect qEffect)
		{
			// The change is made through the possession list, and the extension method's message
			// is returned unchanged.
			return QualitiesPossessedList.EnactQEffect(this, qEffect);
		}
	}
}
