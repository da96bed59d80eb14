/*
 * Base for UI presenters. Zenject injects the tooltip and sound services, and subclasses supply
 * the Resources path of their prefab. The class wraps activation and destruction of the object,
 * and OnDestroy disposes the held subscriptions.
 */
using System;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.UI.FormatHelpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
	/// <summary>
	/// annoying that we can't split these into interface on the abstract class
	/// https://msdn.microsoft.com/en-us/library/aa664603(v=vs.71).aspx
	/// </summary>
	public abstract class Presenter : SerializedMonoBehaviour, IPresenter
	{
		[Inject]
		protected ITooltip Tooltip;

		[Inject]
		protected ITooltipHelper TooltipHelper;

		[Inject]
		protected ISFXService SfxService;
		
		private IDisposable _enter;
		private IDisposable _exit;

		public abstract string PrefabPath
		{
			get;
		}

		/// <summary>
		/// Looks the RectTransform up again on every access.
		/// </summary>
		public RectTransform Trans
		{
			get
			{
				return GetComponent<RectTransform>();
			}
		}

		public GameObject GameObj
		{
			get
			{
				return gameObject;
			}
		}

		/// <summary>
		/// Lets a caller replace the injected tooltip pair.
		/// </summary>
		public virtual void SetupTooltips(ITooltip itooltip, ITooltipHelper iTooltipHelper)
		{
			Tooltip = itooltip;
			TooltipHelper = iTooltipHelper;
		}
		
		

		/// <summary>
		/// Each subscription is disposed only when it is set.
		/// </summary>
		public virtual void Dispose()
		{
			if(_exit != null)
				_exit.Dispose();
			
			if (_enter != null)
				_enter.Dispose();
				
		}

		public virtual void OnDestroy()
		{
			Dispose();
		}

		/// <summary>
		/// Hooks for subclasses; the base versions do nothing.
		/// </summary>
		public virtual void HandleActivation(Button randomBtn)
		{
		}

		public virtual void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
		{

		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		/// <summary>
		/// Uses activeInHierarchy, so this is false under an inactive parent even when the object
		/// itself is active.
		/// </summary>
		public bool GetActive()
		{
			return gameObject.activeInHierarchy;
		}

		/// <summary>
		/// The Equals(null) check skips objects that Unity already treats as destroyed. A
		/// MissingReferenceException is logged as a warning instead of being thrown.
		/// </summary>
		public virtual void Destroy()
		{
			try
			{
				if (!Equals(null))
				{
					Destroy(gameObject);
				}
			}
			catch (MissingReferenceException reference)
			{
				Debug.LogWarning(reference.Message);
			}
		}
	}
}
