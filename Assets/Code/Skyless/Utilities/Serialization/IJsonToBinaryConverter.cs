/*
 * Declares one conversion step that returns a Result. The global:: prefix resolves
 * Priderel.Core.Result.Result from the root namespace.
 */
using Priderel.Core;
using Priderel.Core.Result;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
	public interface IJsonToBinaryConverter
	{
		global::Priderel.Core.Result.Result ConvertAll();
	}
}
