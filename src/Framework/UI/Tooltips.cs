using System;
using ElleLia.Core.UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>A tooltip of a panel: shown at the mouse with the texts its panel writes in.</summary>
    public class TooltipController
    {
        public TooltipReferences TooltipReferences { get; }

        public TooltipController(TooltipReferences p_references)
        {
            TooltipReferences = p_references;
            TooltipReferences.gameObject.SetActive(false);
        }

        public void ShowTooltipAndSnapToMouse()
        {
            Vector2 mouse = Mouse.current.position.ReadValue();
            TooltipReferences.transform.position = new Vector3(mouse.x, mouse.y, 0f);
            TooltipReferences.gameObject.SetActive(true);
        }

        public void HideTooltip()
        {
            TooltipReferences.gameObject.SetActive(false);
        }
    }

    /// <summary>Tells when the pointer enters (true) or leaves (false) the element it sits on.</summary>
    public class TooltipEventPublisher : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public event Action<bool> OnMouseOver;
        public event Action<bool> OnMouseExit;

        public void OnPointerEnter(PointerEventData p_eventData)
        {
            OnMouseOver?.Invoke(true);
        }

        public void OnPointerExit(PointerEventData p_eventData)
        {
            OnMouseExit?.Invoke(false);
        }
    }
}
