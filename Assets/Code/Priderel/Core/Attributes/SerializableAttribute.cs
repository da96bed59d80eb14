using System;

namespace Priderel.Core.Attributes
{
	/// <summary>Marks a class or field the game saves</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field, Inherited = false)]
	public sealed class SerializableAttribute : Attribute
	{
	}
}
