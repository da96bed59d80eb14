// Stand-in for Zenject's Factory<TValue>: the base of the game's factories, which BindFactory binds as one shared instance.
namespace Zenject
{
    public abstract class Factory<TValue>
    {
    }
}
