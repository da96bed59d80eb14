// Stand-in for UniRx.FrameCountType: which frame phase frame-counting operators count (the game counts Updates only).
namespace UniRx
{
    public enum FrameCountType
    {
        Update
    }
}
