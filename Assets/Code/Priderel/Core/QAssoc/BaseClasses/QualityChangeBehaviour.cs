namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// How a cap held a quality change back, in the terms of IQualityChangeMessage.ForceCapped.
	/// </summary>
	public static class QualityChangeBehaviour
	{
		/// <summary>The change was not forced by a cap</summary>
		public const ForceCapped None = ForceCapped.False;
	}
}
