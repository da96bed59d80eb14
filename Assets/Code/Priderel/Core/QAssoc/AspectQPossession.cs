using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// A quality held by another quality (a ship's Weight, say): possessing the owner confers the aspect
	/// at this level for each level of the owner.
	/// </summary>
	public class AspectQPossession : BaseQPossession
	{
	}
}
