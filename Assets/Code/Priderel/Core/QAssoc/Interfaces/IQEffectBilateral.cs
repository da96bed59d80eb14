namespace Priderel.Core.QAssoc.Interfaces
{
    /// <summary>
    /// An effect enacted between two possessors (see QAssocMirroringExtensions).
    /// </summary>
    public interface IQEffectBilateral : IQEffect
    {
    }
}
