// Stand-in for Unity's UnityEngine.UI.Selectable and Button (onClick).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        /// <summary>When unset, the Graphic on the same object (as Unity's Inspector fills it in).</summary>
        public Graphic targetGraphic;

        public Image image
        {
            get { return (targetGraphic != null ? targetGraphic : GetComponent<Graphic>()) as Image; }
            set { targetGraphic = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [NonSerialized] private ButtonClickedEvent _onClick;

        public ButtonClickedEvent onClick
        {
            get { return _onClick ?? (_onClick = new ButtonClickedEvent()); }
            set { _onClick = value; }
        }
    }
}
