/*
 * Declares a step that returns a replacement for a given Material and exposes an integer order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking
{
	public interface IMaterialReplacer
	{
		int order { get; }
		Material Replace(Material material);
	}

}
