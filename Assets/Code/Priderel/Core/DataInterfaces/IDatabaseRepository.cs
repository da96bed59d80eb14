/*
 * Load-and-clear contract that IRepository builds on; readiness is exposed both as a flag and as
 * an observable.
 */
using System.IO;
using UniRx;

namespace Priderel.Core.DataInterfaces
{
    public interface IDatabaseRepository
    {
        string Slug { get; }
        bool Ready { get; set; }
        System.IObservable<Unit> WhenLoaded { get; }
        void Load();
        void Load(BinaryReader br);
        void Clear();
    }
}
