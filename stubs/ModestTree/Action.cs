// Stand-in for ModestTree.Util.Action with nine arguments (Zenject's helper library; System has no nine-argument Action in the game's old runtime).
namespace ModestTree.Util
{
    public delegate void Action<in T1, in T2, in T3, in T4, in T5, in T6, in T7, in T8, in T9>(
        T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6, T7 p7, T8 p8, T9 p9);
}
