namespace Priderel.Core.QAssoc.Interfaces
{
    /// <summary>
    /// An effect on a relationship-capable quality: enacted towards one other character, or towards all at once.
    /// </summary>
    public interface IQEffectWithRelationship : IQEffect
    {
    }
}
