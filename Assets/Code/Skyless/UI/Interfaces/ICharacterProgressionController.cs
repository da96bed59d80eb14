/*
 * Declares the progression panel: toggling with a footer, storing a previous back Action, and
 * filtering event branches to the valid ones.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ICharacterProgressionController : IController
    {
        void Toggle(IFooterController footer);
        void StorePreviousBackAction(Action action);
        IEnumerable<Branch> ReturnValidBranches(IEnumerable<Branch> eventBranches);
    }
    
}
