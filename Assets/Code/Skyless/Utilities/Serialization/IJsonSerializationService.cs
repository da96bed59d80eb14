/*
 * Combines serialization and deserialization, and adds a generic load of a list of any Entity
 * subtype by slug.
 */
using Priderel.Core;
using Priderel.Core.Result;
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
	public interface IJsonSerializationService : ISerializationService, IDeserializationService
	{
		IList<T> DeserializeEntitiesFromStream<T>(string slug) where T : Entity;
	}
}
