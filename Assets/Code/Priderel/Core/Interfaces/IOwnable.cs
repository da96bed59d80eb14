/*
 * Ties an item to an owner name and a creation time, with edit and view checks by user name.
 */
using System;

namespace Priderel.Core.Interfaces
{
    public interface IOwnable
    {
        string OwnerName { get; }

        DateTime DateTimeCreated { get; }

        bool CanEdit(string userName);

        bool CanView(string userName);
    }
}
