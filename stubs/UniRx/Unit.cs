// Stand-in for UniRx.Unit: the value-less event payload (clicks, coroutine ends).
namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }
}
