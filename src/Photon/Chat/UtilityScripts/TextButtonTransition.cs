/*
 * Tints a UI Text between two colors as the pointer enters and leaves, giving a text button a
 * hover effect. The color goes back to NormalColor whenever the component is enabled or disabled.
 * If Selectable is set, hover changes apply only while it is interactable. With none set, they
 * always apply.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace Photon.Chat.UtilityScripts
{
    [RequireComponent(typeof(Text))]
    public class TextButtonTransition : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Text _text;

        public Selectable Selectable;

        public Color NormalColor = Color.white;

        public Color HoverColor = Color.black;

        public void Awake()
        {
            _text = GetComponent<Text>();
        }

        public void OnEnable()
        {
            _text.color = NormalColor;
        }

        public void OnDisable()
        {
            _text.color = NormalColor;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Selectable == null || Selectable.IsInteractable())
            {
                _text.color = HoverColor;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (Selectable == null || Selectable.IsInteractable())
            {
                _text.color = NormalColor;
            }
        }
    }
}
