/*
 * Dialogue log view built on a fixed pool of Text lines, created in Awake under
 * putTheTextLinesHere. Appending takes an unused line from cache. Once all pooled lines are live,
 * it recycles the oldest live line instead and moves it to the bottom. ReplaceLastLine rewrites
 * the newest line in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalnoFen.StateMachine.VN
{
    public class VNLogRollState : LogRollState
    {
        [SerializeField] protected GameObject textLinePrefabTemplate;
        [SerializeField] protected RectTransform putTheTextLinesHere;
        [SerializeField] protected ScrollRect scrollRect;
        [SerializeField] protected int maxLineBuffer = 100;
        
        private IAsyncState lastState;
        private List<Text> cache;
        private List<Text> live;
        
        protected override void Awake()
        {
            base.Awake();
            
            cache = new List<Text>(maxLineBuffer);
            live = new List<Text>(maxLineBuffer);

            // With maxLineBuffer at 100, 100 inactive copies are made up front. The template must
            // carry a Text component.
            for (int i = 0; i < maxLineBuffer; i++)
            {
                GameObject gObj = Instantiate(textLinePrefabTemplate);
                Text txt = gObj.GetComponent<Text>();
                
                txt.gameObject.SetActive(false);
                txt.rectTransform.SetParent(putTheTextLinesHere, false);
                cache.Add(txt);
            }
        }

        protected virtual void Start()
        {
        }

        public override IEnumerator Enter(IAsyncState previousState)
        {
            // Scroll to the newest lines at the bottom.
            scrollRect.verticalNormalizedPosition = 0;
            yield break;
        }

        public override void AppendToLog(string characterName, string content)
        {
            Text line = null;
            
            // In the event the buffer fills up, just reallocate one internally
            if (cache.Count == 0)
            {
                // Once cache is empty, live[0] is the oldest shown line and gets reused. With
                // maxLineBuffer at zero both lists are empty and this index throws.
                line = live[0];
                live.RemoveAt(0);
            }
            else
            {
                line = cache[0];
                cache.RemoveAt(0);
            }

            // Refresh the values of the object and send it to the bottom
            line.text = FormatContent(characterName, content);
            line.rectTransform.SetParent(putTheTextLinesHere, false);
            // Moving the line to last sibling keeps the on-screen order the same as the append
            // order, even for recycled lines.
            line.rectTransform.SetAsLastSibling();
            line.gameObject.SetActive(true);
            
            live.Add(line);
        }

        public override void ReplaceLastLine(string characterName, string content)
        {
            // If we have nothing to modify, just append a new line
            if (live.Count == 0)
            {
                AppendToLog(characterName, content);
                return;
            }

            int lastLine = live.Count - 1;
            // Only the text changes; the line keeps its place in the layout.
            live[lastLine].text = FormatContent(characterName, content);
        }

        protected virtual string FormatContent(string characterName, string content)
        {
            if (string.IsNullOrEmpty(characterName))
            {
                // A null or empty name yields the content unchanged, with no name prefix.
                return content;
            }

            // For example, ("Guard", "Halt") becomes "<b>Guard</b>: Halt", which shows the name in
            // bold when rich text is enabled.
            return $"<b>{characterName}</b>: {content}";
        }
    }
}
