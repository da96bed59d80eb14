/*
 * Declares a soft mask that hands out replacement materials, takes them back through
 * ReleaseReplacement and updates a transform's children.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking
{
	public interface ISoftMask
	{
		bool isAlive { get; }
		bool isMaskingEnabled { get; }
		Material GetReplacement(Material original);
		void ReleaseReplacement(Material replacement);
		void UpdateTransformChildren(Transform transform);
	}
}
