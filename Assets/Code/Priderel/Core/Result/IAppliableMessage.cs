/*
 * Lets a message apply its changes through a given change applier, returning nothing.
 */
using Priderel.Core.Interfaces;

namespace Priderel.Core.Result
{
    public interface IAppliableMessage
    {
        void ApplyChangesNoReturn(IChangeApplier changeApplier);
    }
}
