/*
 * Exposes the header and body text of one accordion entry. Every frame, the body is allowed to
 * overflow vertically while the entry is expanded and is truncated while it is collapsed.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalnoFen;

namespace Garbenex
{
    public class GarbenexLogGroup : MonoBehaviour
    {
        [SerializeField]
        Text headerText;

        [SerializeField]
        Text contentText;

        protected virtual void Update()
        {
            contentText.verticalOverflow = IsOn ? VerticalWrapMode.Overflow : VerticalWrapMode.Truncate;
        }


        public string HeaderText
        {
            get
            {
                return headerText.text;
            }
            set
            {
                headerText.text = value;
            }
        }

        public string ContentText
        {
            get
            {
                return contentText.text;
            }
            set
            {
                contentText.text = value;
            }
        }

        public bool IsOn
        {
            get
            {
                // Looked up on every access, so the object must carry an AccordionElement.
                return GetComponent<UnityEngine.UI.Extensions.AccordionElement>().isOn;
            }
            set
            {
                GetComponent<UnityEngine.UI.Extensions.AccordionElement>().isOn = value;
            }
        }
    }
}
