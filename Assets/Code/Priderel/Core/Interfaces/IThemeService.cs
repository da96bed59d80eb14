/*
 * Looks up a world's themes or one theme by name, lists a world's header and deck image names, and
 * gives a theme's email template.
 */
using System.Collections.Generic;

namespace Priderel.Core.Interfaces
{
    public interface IThemeService
    {
        IEnumerable<Theme> GetThemes(World world);
        Theme GetByNameForWorld(string name, World world);
        IEnumerable<string> GetHeaderImageNamesForWorld(World world);
        IEnumerable<string> GetDeckImageNamesForWorld(World world);
        string GetEmailTemplateForTheme(Theme theme);
    }
}
