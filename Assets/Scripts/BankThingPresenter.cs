/*
 * Shows one possession icon in the bank or hold grid. Init fills in the icon, count, contraband
 * styling and tooltip, and records whether the item sits in the bank. Clicking or dragging sends
 * the quality the other way through BankController: RemoveItem for a banked item, BankTransfer for
 * a held one. A drag spawns a copy of the icon on a parent canvas that follows the pointer. On
 * release, a raycast looks for a GridWithRows named "HoldGrid" or "BankGrid". Contraband items
 * take no click or drag action.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class BankThingPresenter : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] public Image Icon;
    [SerializeField] public TMPro.TextMeshProUGUI QuantityText;
    [SerializeField] public Image ContrabandIcon;
    [SerializeField] public Button UseButton;

    public Priderel.Core.Quality Quality;
    /// <summary>
    /// Decides which BankController call a click or a drop makes.
    /// </summary>
    bool _banked = false;
    BankController _bankController;

    /// <summary>
    /// Regaining application focus removes any leftover drag copy.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            ClearDrag();
        }
    }

    Image draggingIcon;


    /// <summary>
    /// A countOverwrite of -1 means presentation.Level is shown; any other value replaces it as the
    /// displayed count. Contraband gets a half-transparent icon, dimmer count text and a purple
    /// colour tag around the count.
    /// </summary>
    public void Init(PossessionPresentation presentation, bool hideCount, bool jettison, ITooltip tooltip, string tooltipText, BankController bankController, Priderel.Core.Quality quality, bool banked, int countOverwrite = -1)
    {
        if (ContrabandIcon != null)
        {
            ContrabandIcon.gameObject.SetActive(presentation.Category == Priderel.Interfaces.Enums.Category.Contraband);
        }
        if (presentation.Category == Priderel.Interfaces.Enums.Category.Contraband)
        {
            Icon.color = new Color(1, 1, 1, 0.5f);
            QuantityText.color = new Color(1, 1, 1, 0.75f);
        }

        var btnGlow = this.gameObject.GetComponentInChildren<Skyless.Assets.Code.Skyless.Game.BehaviourScripts.SelectedObjGlowBehaviour>();
        if (btnGlow != null)
        {
            btnGlow.Init(false);
        }
        _bankController = bankController;
        _banked = banked;
        if (hideCount)
        {
            QuantityText.gameObject.SetActive(false);

        }
        else
        {
            int level = presentation.Level;
            if (countOverwrite != -1)
            {
                level = countOverwrite;
            }
            QuantityText.text = level.ToString();

            if(presentation.Category == Priderel.Interfaces.Enums.Category.Contraband)
            {
                QuantityText.text = "<color=#7A5AA3>" + QuantityText.text + "</color>";
            }
          
        }
        Quality = quality;
        Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);

        tooltip.Bind(gameObject, presentation.Name, tooltipText, presentation.Category);
    }

    public void Destroy()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    #region IDragHandler



    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        if (Quality.Category == Priderel.Interfaces.Enums.Category.Contraband)
        {
            return;
        }

        var canvas = UIHelperFunctions.FindInParents<Canvas>(gameObject);
        if (canvas == null)
            return;

        // The copy is parented to the canvas so it draws above the grids while following the
        // pointer. Only left-button drags of non-contraband items create it.
        draggingIcon = Instantiate(Icon, canvas.transform);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (draggingIcon == null)
            return;

        draggingIcon.transform.position = eventData.position;
    }

    /// <summary>
    /// Banked items go back to the hold and held items go to the bank. Both branches test the same
    /// flag, so exactly one call is made.
    /// </summary>
    public void Clicked()
    {
        if (Quality.Category == Priderel.Interfaces.Enums.Category.Contraband)
        {
            return;
        }

        if (_banked)
        {
            _bankController.RemoveItem(Quality);
        }

        // if not already banked, we need to offload first
        if (!_banked)
        {
            _bankController.BankTransfer(Quality);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (draggingIcon == null)
            return;
        Destroy(draggingIcon.gameObject);

        // The last GridWithRows among the raycast hits becomes the target. A drop on the grid the
        // item already belongs to, or on no grid, makes no call.
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        GridWithRows target = null;
        foreach (var result in results)
        {
           
            var grid = result.gameObject.GetComponent<GridWithRows>();
            if (grid != null)
            {

                target = grid;
            }

        }
        if (target)
        {
            if (_banked && target.gameObject.name == "HoldGrid")
            {
                _bankController.RemoveItem(Quality);
            }
#region
            // If we're not in the banked state and we wander around to the BankGrid, we need to upload first
            if (!_banked && target.gameObject.name == "BankGrid")
            {
                _bankController.BankTransfer(Quality);
            }
            #endregion
        }
    }
    #endregion

    /// <summary>
    /// Does nothing when no drag copy exists.
    /// </summary>
    public void ClearDrag()
    {
        if (draggingIcon == null)
            return;

        Destroy(draggingIcon.gameObject);

    }
}
