/*
 * Defines one weighted group of ambient messages, gated by quality requirements, that
 * AmbientMessageHandler filters and draws from. OpenFor converts the editable requirements into
 * base requirements and checks them against a character. ReturnRandomMessage then picks one
 * chained message by index and wraps its message chain with the HideDate flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Messages
{
	[System.Serializable]
	public class MessageCollection : IRequiresQualities
	{
		/// <summary>
		/// Relative weight for the handler's weighted draw; the Range limits inspector values to
		/// 1–50, but the constructor stores any value it is given.
		/// </summary>
		[Range(1, 50)]
		public int Weighting = 10;
		public List<EditableQualityRequirement> QualitiesRequired;
		public List<AmbientChainedMessageData> MessageData;

		[LabelWidth(80), HorizontalGroup("", 0.25f)]
		public bool Dominant;

		[LabelWidth(80), HorizontalGroup("", 0.25f)]
		public bool HideDate;

		//Constructor
		public MessageCollection(int weighting, List<EditableQualityRequirement> qreqs, bool dominant)
		{
			Weighting = weighting;
			// A null requirement list becomes an empty one, so later filtering can enumerate it.
			// MessageData is not set here.
			QualitiesRequired = qreqs ?? new List<EditableQualityRequirement>();
			Dominant = dominant;
		}

		public AmbientMessageData ReturnRandomMessage(IRandomUtility randomUtility)
		{
			// The returned index is used directly on MessageData, so RandomInt must give a value
			// from 0 to Count - 1.
			var msgIndex = randomUtility.RandomInt(this.MessageData.Count);
			return new AmbientMessageData(MessageData[msgIndex].ReturnMessageChain(), HideDate);
		}

		//Implementation of IRequiresQualities 
		IEnumerable<BaseQRequirement> IRequiresQualities.QualitiesRequired => QualitiesRequired.Select(x => x.AsQRequirement());
		/// <summary>
		/// Requirements can only be changed through the QualitiesRequired list; the interface's add
		/// and remove operations both throw.
		/// </summary>
		public void AddQualityRequired(Quality q, int? minLevel, int? maxLevel)
		{
			throw new NotSupportedException();
		}

		public void RemoveQualityRequired(Quality q)
		{
			throw new NotSupportedException();
		}

		public bool OpenFor(IPossessesQualities c)
		{
			// The cast selects the interface property, because the public field of the same name
			// would otherwise be found instead.
			return ((IRequiresQualities) this).QualitiesRequired.OpenFor(c);
		}
	}
}
