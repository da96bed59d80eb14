/*
 * Declares fixed sprite properties for six named items, plus a lookup of any sprite by its name.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Providers
{
	public interface IWellKnownSpriteProvider
	{
		Sprite Iron { get; }
		Sprite Veils { get; }
		Sprite Mirrors { get; }
		Sprite Hearts { get; }
		Sprite Sovcereigns { get; }
		Sprite Bank { get; }
		Sprite GetByName(string name);
	}
}
