/*
 * Adds a settable Mirroring flag to a bilateral quality effect.
 */
namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQEffectWithMirroring : IQEffectBilateral
    {
        bool Mirroring { get; set; }
    }
}
