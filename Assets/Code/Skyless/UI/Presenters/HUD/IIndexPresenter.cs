/*
 * An index panel with a title, whose items are added by order, text, Action and a hidden flag.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
  public interface IIndexPresenter:IPresenter
  {
    
    void SetTitle(string title);
    IIndexItemPresenter AddItem(int order, string text, Action action, bool hidden);
      
  }
}
