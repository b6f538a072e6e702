/*
 * Displays one mail as an accordion entry and tracks whether the player has opened it. Populate
 * fills the subject and body from newline-separated text and records the day and index. VarName
 * combines these with the current character from GarbenexLuaStore into a per-mail key. Update
 * writes that key as true while the entry is expanded and dims collapsed entries whose key exists,
 * and accordion toggles are passed to listeners through OnChangedState.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Garbenex
{
    [RequireComponent(typeof(AccordionElement))]
    [RequireComponent(typeof(CanvasGroup))]
    public class MailItemBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Raised with this item and its new expanded state whenever the accordion element toggles.
        /// </summary>
        public event Action<MailItemBehaviour, bool> OnChangedState;

        [SerializeField]
        private Text subjectLine;

        [SerializeField]
        private Text contentLines;

        private Text text;
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Both stay -1 until Populate succeeds, so a key built before then uses -1 for the day and
        /// index.
        /// </summary>
        private int day = -1;
        private int mailIdx = -1;

        private string varNameDebug;

        public void Deactivate()
        {
            subjectLine.text = string.Empty;
            contentLines.text = string.Empty;

            gameObject.SetActive(false);
        }

        /// <summary>
        /// True only when a key can be built, a calendar day and a character are set, and either
        /// the subject is empty or the stored flag is true.
        /// </summary>
        public bool Read => !string.IsNullOrEmpty(VarName) && GarbenexLuaStore.Instance && GarbenexLuaStore.Instance.CalendarDay != -1 && GarbenexLuaStore.Instance.Character != GarbenexCharacter.NONE
            && ((string.IsNullOrEmpty(subjectLine.text) == true) || GarbenexLuaStore.Instance.GetBool(VarName, false));

        public void Populate(string s, int day, int idx)
        {
            try
            {
                // The first three lines are the subject, sender and recipient; with fewer than
                // three lines the indexing throws, and the catch logs it without updating the
                // texts, day, index or activation.
                var split = s.Split('\n');

                string subject = split[0];
                string from = split[1];
                string to = split[2];

                subject = BoldColonSplit(subject);
                split[1] = BoldColonSplit(from);
                split[2] = BoldColonSplit(to);

                // The body starts at the sender line, so it holds the bolded sender and recipient
                // plus the remaining lines, while the subject appears only in subjectLine.
                string body = string.Join("\n", split, 1, split.Length - 1);
                subjectLine.text = subject;
                contentLines.text = body;

                this.day = day;
                mailIdx = idx;
                gameObject.SetActive(true);
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("Failed to parse ({0}, {1}): {2}", day, idx, s);
                Debug.LogException(e);
            }
        }

        private string BoldColonSplit(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            // Splitting at the first colon only keeps later colons in the value, so "From:a:b"
            // becomes "<b>From:</b> a:b".
            var split = s.Split(new[] { ':' }, 2);
            if (split.Length <= 1)
            {
                return s;
            }

            return "<b>" + split[0] + ":</b> " + split[1];
        }

        protected void Awake()
        {
            text = GetComponent<Text>();
            canvasGroup = GetComponent<CanvasGroup>();

            AccordionElement element = GetComponent<AccordionElement>();
            // Forwarding goes through HandleToggleChanged, which raises the event only when a
            // handler is attached.
            element.onValueChanged.AddListener(HandleToggleChanged);
        }

        public void Collapse()
        {
            AccordionElement element = GetComponent<AccordionElement>();
            element.isOn = false;
        }

        protected void Update()
        {
            bool expanded = GetComponent<AccordionElement>().isOn;
            // An expanded entry marks the mail as seen on every frame; a collapsed entry dims to
            // 0.6 once its key exists in the store.
            if (expanded)
            {
                canvasGroup.alpha = 1f;
                if (!string.IsNullOrEmpty(VarName))
                {
                    GarbenexLuaStore.Instance.SetBool(VarName, true);
                }
            }
            else
            {
                canvasGroup.alpha = 1f;
                if (!string.IsNullOrEmpty(VarName))
                {
                    if (GarbenexLuaStore.Instance.HasKey(VarName))
                    {
                        canvasGroup.alpha = 0.6f;
                    }
                }
            }
        }

        private void HandleToggleChanged(bool on)
        {
            if (OnChangedState != null)
            {
                OnChangedState(this, on);
            }
        }

        private string VarName
        {
            get
            {
                // Returning null here keeps Update and Read from using the store when there is no
                // store or no character is chosen.
                if (!GarbenexLuaStore.Instance || GarbenexLuaStore.Instance.Character == GarbenexCharacter.NONE)
                {
                    return null;
                }

                var ch = GarbenexLuaStore.Instance.Character;
                var varname = string.Format("saw_mail_{0}_day{1}_{2}", ch.ToString(), day, mailIdx);

                varNameDebug = varname;

                return varname;
            }
        }
    }
}
