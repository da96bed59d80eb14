/*
 * Subclass of Shop that adds no members or behaviour of its own.
 */
using Priderel.Core;
using Priderel.Core.Result;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public class SkylessShop : Shop
	{
	}
}
