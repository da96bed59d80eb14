/*
 * Builds the scrolling HUD index. AddItem asks the injected factory for an item parented under
 * ScrollContent, fills in its order and text, wires its click to the caller's action and records
 * it. UpdateScroll then turns vertical scrolling on only when the items outnumber Height.
 */
using System;
using System.Collections.Generic;
using Candlelight.UI;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using IPresenter = Skyless.Assets.Code.Skyless.UI.Interfaces.IPresenter;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class IndexPresenter : Presenter, IIndexPresenter
    {
        [Inject] private UI.Interfaces.IPresenterFactory<IIndexItemPresenter> _indexPresenterFactory;

        public override string PrefabPath => $"Prefabs/UI/Views/HUD/Index";

	private const int DEFAULT_INDEX_HEIGHT = 5;
	private readonly List<IIndexItemPresenter> _indexItemPresenters = new List<IIndexItemPresenter>();
	public List<IIndexItemPresenter> IndexItemPresenters { get { return _indexItemPresenters; } }
	public HyperText Title;
	public GameObject ScrollView;
	public Transform ScrollContent;

	public int Height { get; set; } = DEFAULT_INDEX_HEIGHT;

	public void SetTitle(string title)
	{
		Title.text = title;
	}

	public void UpdateScroll()
	{
		// With the default Height of 5, six items enable vertical scrolling and five leave it off.
		ScrollView.GetComponent<ScrollRect>().vertical = IndexItemPresenters.Count > Height;
	}

	public IIndexItemPresenter AddItem(int order, string text, Action action, bool hidden)
	{
		var newIndexEntry = _indexPresenterFactory.Create(ScrollContent);
		newIndexEntry.Order = order;
		newIndexEntry.Text = text;
		// The subscription is not kept, so it lives as long as the item's click stream does.
		newIndexEntry.WhenClicked.Subscribe(x => action());
		IndexItemPresenters.Add(newIndexEntry);
		UpdateScroll();

		// Hidden is set after UpdateScroll, so hidden items still count toward the scroll
		// threshold.
		newIndexEntry.Hidden = hidden;
		return newIndexEntry;
	}

	public override void Dispose()
	{
		// Equals(null) catches a Unity object that is already destroyed while the C# reference is
		// still set.
		if (gameObject != null && !gameObject.Equals(null))
		    Destroy(gameObject);
	}
    }
}
