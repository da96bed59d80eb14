/*
 * Extra settings for a selectable in control-mapping UI: a sprite, color and trigger name for the
 * disabled-highlighted state, one auto-navigation flag per direction, and a CancelEvent next to
 * ICancelHandler's OnCancel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Rewired.UI.ControlMapper {
	
	public interface ICustomSelectable : ICancelHandler {

		Sprite disabledHighlightedSprite { get; set; }
		Color disabledHighlightedColor { get; set; }
		string disabledHighlightedTrigger { get; set; }

		bool autoNavUp { get; set; }
		bool autoNavDown { get; set; }
		bool autoNavLeft { get; set; }
		bool autoNavRight { get; set; }

		event UnityAction CancelEvent;
	}
}
