// Stand-in for UnityEngine.UI.Selectable and its settings (SpriteState, ColorBlock, Navigation, AnimationTriggers):
// the base of the controls, keeping whether it can be used and what it shows in each state.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, IsInteractable ignores any parent CanvasGroup, and the pointer and select
    /// handlers do nothing, so a press neither selects the object nor changes its look.
    /// </summary>
    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    [Serializable]
    public struct ColorBlock { }

    [Serializable]
    public struct Navigation { }

    [Serializable]
    public class AnimationTriggers { }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

        private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get; set; }
        public SpriteState spriteState { get; set; }
        public ColorBlock colors { get; set; }
        public Navigation navigation { get; set; }
        public AnimationTriggers animationTriggers { get; set; } = new AnimationTriggers();

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public virtual bool IsInteractable() { return _interactable; }

        public virtual void Select()
        {
            if (EventSystem.current == null) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }
}
