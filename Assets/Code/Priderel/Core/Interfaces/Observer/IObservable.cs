/*
 * Lets an observable register observers of a type constrained to IObserver.
 */
using System;

namespace Priderel.Core.Interfaces.Observer
{
    public interface IObservable<T>	where T : IObserver
	{
		void RegisterObserver(T observer);
	}
}
