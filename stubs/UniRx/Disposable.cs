// Stand-in for UniRx.Disposable (internal here, the game names none): a subscription handle that runs its action once when disposed.
using System;

namespace UniRx
{
    internal sealed class Disposable : IDisposable
    {
        public static readonly IDisposable Empty = new Disposable(null);

        private Action _dispose;

        internal Disposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            var dispose = _dispose;
            _dispose = null;
            if (dispose != null) dispose();
        }
    }
}
