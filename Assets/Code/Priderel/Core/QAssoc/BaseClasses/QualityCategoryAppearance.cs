using System.Collections.Generic;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Enums;

namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// How the qualities of the given categories appear in the possessions lists.
	/// </summary>
	public class QualityCategoryAppearance
	{
		public QualityCategoryAppearance(Category category, QualityAppearance appearance)
			: this(new[] { category }, appearance)
		{
		}

		public QualityCategoryAppearance(IEnumerable<Category> categories, QualityAppearance appearance)
		{
			// Copied into a new list, so later changes to the caller's collection don't reach this
			// appearance.
			Categories = new List<Category>(categories);
			Appearance = appearance;
		}

		public IList<Category> Categories { get; private set; }

		public QualityAppearance Appearance { get; private set; }
	}
}
