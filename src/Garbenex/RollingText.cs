using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Garbenex {
    /// <summary>
    /// Shows a script one line at a time under ContentTransform. Each line is made from the prefab
    /// mapped to its speaker tag ("TAG: text"), else from the default prefab, and is added to the log.
    /// The next line comes when NextFlag is set, or after secondsPerLine when that is above zero.
    ///
    /// With RunAsInk the text is read as ink passages ("== name ==") through TinyInkParser, starting
    /// at the first passage and following each passage's closing divert ("-> name"). A divert to a
    /// name that is no passage of the text (other than END, which just ends it) queues that scene;
    /// on the boot state the scene becomes its target scene.
    ///
    /// In flowchart mode RollingTextSayCommands add the lines, and with SignalDiscreteCommandOnClick
    /// NextFlag (or the state's input) ends the command waiting for the click.
    ///
    /// When a run ends, the state on this object is told: RollingTextDone on the boot state,
    /// RollingTextComplete on the chat state.
    /// </summary>
    public class RollingText : MonoBehaviour {
        private static readonly Regex SpeakerFinder = new Regex("^\\s*([^\\s:][^:]{0,31}?)\\s*:\\s*(.+)$");

        [SerializeField] private RectTransform contentTransform;
        [SerializeField] private GameObject defaultTextPrefab;
        [SerializeField] private float secondsPerLine = 0.0f;

        private readonly Dictionary<string, GameObject> prefabMappings = new Dictionary<string, GameObject>();
        private List<string> pendingLines;
        private MonoBehaviour host;
        private Coroutine running;
        private string queuedScene;

        public event Action<string, string> OnDidPresentTextBetter;

        public bool RunAsInk { get; set; }

        public bool SignalDiscreteCommandOnClick { get; set; }

        public TextAsset TextAsset { get; set; }

        public bool NextFlag { get; set; }

        public bool IsRunning {
            get { return running != null; }
        }

        public bool HasQueuedSceneTransition {
            get { return !string.IsNullOrEmpty(queuedScene); }
        }

        public string QueuedScene {
            get { return queuedScene; }
        }

        public RectTransform ContentTransform {
            get { return contentTransform; }
        }

        public GameObject DefaultTextPrefab {
            get { return defaultTextPrefab; }
            set { defaultTextPrefab = value; }
        }

        public void ClearPrefabMappings() {
            prefabMappings.Clear();
        }

        public void AddPrefabMapping(string speakerTag, GameObject prefab) {
            prefabMappings[speakerTag] = prefab;
        }

        /// <summary>
        /// Takes a different asset and answers true; the same asset (or none) is refused, so a
        /// script already shown is kept.
        /// </summary>
        public bool SetTextAsset(TextAsset asset) {
            if (!asset || asset == TextAsset) {
                return false;
            }
            TextAsset = asset;
            return true;
        }

        /// <summary>
        /// Starts the text from its first line, on the given host (so it keeps running while this
        /// object's state is hidden) or on this object.
        /// </summary>
        public void Run(MonoBehaviour coroutineHost = null) {
            CancelIfRunning();
            Clear();
            if (!TextAsset) {
                Debug.LogWarning("RollingText has no text to run");
                return;
            }

            string scene = null;
            var lines = RunAsInk ? ReadInk(TextAsset.text, out scene) : ReadPlain(TextAsset.text);
            if (!string.IsNullOrEmpty(scene)) {
                // Handing over may clear this text, so the scene is kept only afterwards.
                var bootState = GetComponent<GarbenexBootState>();
                if (bootState) {
                    bootState.PrepForTransition(targetScene: scene);
                }
            }
            queuedScene = scene;

            host = coroutineHost ? coroutineHost : this;
            pendingLines = lines;
            NextFlag = false;
            running = host.StartCoroutine(RunLines());
        }

        public void CancelIfRunning() {
            if (running != null) {
                if (host) {
                    host.StopCoroutine(running);
                }
                running = null;
            }
            pendingLines = null;
        }

        /// <summary>
        /// Removes every line shown under ContentTransform and forgets a queued scene.
        /// </summary>
        public void Clear() {
            for (int i = contentTransform.childCount - 1; i >= 0; --i) {
                Destroy(contentTransform.GetChild(i).gameObject);
            }
            queuedScene = null;
            NextFlag = false;
        }

        /// <summary>
        /// A line from a RollingTextSayCommand: shown at once, or after the lines still to come
        /// when a run is going.
        /// </summary>
        public void AddLine(string line) {
            if (pendingLines != null) {
                pendingLines.Add(line);
            } else {
                Present(line);
            }
        }

        protected virtual void Update() {
            if (running != null || !SignalDiscreteCommandOnClick) {
                return;
            }
            var state = GetComponent<AsyncStateBehaviour>();
            if (state && state.InputDown) {
                NextFlag = true;
            }
            if (NextFlag) {
                NextFlag = false;
                TerminateWaitingCommands();
            }
        }

        private IEnumerator RunLines() {
            // Lets the state that started the text finish showing before the first line appears.
            yield return null;

            for (int i = 0; pendingLines != null && i < pendingLines.Count; ++i) {
                Present(pendingLines[i]);
                NextFlag = false;
                var waited = 0.0f;
                while (!NextFlag && (secondsPerLine <= 0.0f || waited < secondsPerLine)) {
                    waited += Time.deltaTime;
                    yield return null;
                }
                NextFlag = false;
            }

            running = null;
            pendingLines = null;

            var bootState = GetComponent<GarbenexBootState>();
            if (bootState) {
                bootState.RollingTextDone();
            }
            var chatState = GetComponent<GarbenexChatState>();
            if (chatState) {
                chatState.RollingTextComplete();
            }
        }

        private void Present(string line) {
            string speaker = null;
            var body = line.Trim();
            var match = SpeakerFinder.Match(body);
            if (match.Success) {
                speaker = match.Groups[1].Value;
                body = match.Groups[2].Value.Trim();
            }

            GameObject prefab = null;
            var mapped = speaker != null && prefabMappings.TryGetValue(speaker, out prefab) && prefab;
            if (!mapped) {
                prefab = defaultTextPrefab;
            }

            GameObject lineObject;
            if (prefab) {
                lineObject = Instantiate(prefab, contentTransform);
            } else {
                lineObject = new GameObject("Line");
                lineObject.transform.SetParent(contentTransform, false);
                lineObject.AddComponent<Text>();
            }
            lineObject.SetActive(true);

            // A "Speaker" text gets the tag; otherwise an unmapped line shows its tag inline.
            Text nameText = null;
            Text bodyText = null;
            foreach (var text in lineObject.GetComponentsInChildren<Text>(true)) {
                if (!nameText && text.name == "Speaker") {
                    nameText = text;
                } else if (!bodyText) {
                    bodyText = text;
                }
            }
            if (nameText) {
                nameText.text = speaker ?? string.Empty;
            }
            if (bodyText) {
                bodyText.text = nameText || mapped || speaker == null ? body : speaker + ": " + body;
            }

            var log = GarbenexStateMachine.Instance ? GarbenexStateMachine.Instance.LogRollState : null;
            if (log) {
                log.AppendToLog(speaker ?? string.Empty, body);
            }

            if (OnDidPresentTextBetter != null) {
                OnDidPresentTextBetter(speaker ?? string.Empty, body);
            }
        }

        private void TerminateWaitingCommands() {
            foreach (var command in FindObjectsOfType<RollingTextSayCommand>()) {
                if (command.RollingText == this && command.Waiting && command.MayTerminate) {
                    command.Terminate();
                }
            }
        }

        private static List<string> ReadPlain(string text) {
            var lines = new List<string>();
            using (var reader = new StringReader(text ?? string.Empty)) {
                string line;
                while ((line = reader.ReadLine()) != null) {
                    if (IsShownLine(line)) {
                        lines.Add(line.Trim());
                    }
                }
            }
            return lines;
        }

        /// <summary>
        /// The lines met from the first passage on, following diverts; scene is the name of the
        /// divert that leaves the text, or null.
        /// </summary>
        private static List<string> ReadInk(string text, out string scene) {
            scene = null;
            var lines = new List<string>();
            var passages = TinyInkParser.GetChunkedContentByName(text, int.MaxValue, false) ?? new Dictionary<string, string>();

            // Read as TinyInkParser reads: a passage runs from its header to the next divert, and
            // headers met before that divert belong to it.
            string first = null;
            string current = null;
            var names = new HashSet<string>();
            var diverts = new Dictionary<string, string>();
            using (var reader = new StringReader(text ?? string.Empty)) {
                string line;
                while ((line = reader.ReadLine()) != null) {
                    if (current == null) {
                        var header = TinyInkParser.StitchAndTagFinder.Match(line);
                        if (header.Success) {
                            current = header.Groups[1].Value;
                            first = first ?? current;
                            names.Add(current);
                        }
                        continue;
                    }
                    var divert = TinyInkParser.DivertFinder.Match(line);
                    if (divert.Success) {
                        diverts[current] = divert.Groups[1].Value;
                        current = null;
                    }
                }
            }

            var visited = new HashSet<string>();
            var name = first;
            while (name != null && visited.Add(name)) {
                string content;
                if (passages.TryGetValue(name, out content)) {
                    lines.AddRange(ReadPlain(content));
                }
                string target;
                if (!diverts.TryGetValue(name, out target)) {
                    break;
                }
                if (target == "END") {
                    break;
                }
                if (!names.Contains(target)) {
                    scene = target;
                    break;
                }
                name = target;
            }
            return lines;
        }

        private static bool IsShownLine(string line) {
            var trimmed = line.Trim();
            return trimmed.Length > 0 && !TinyInkParser.StitchAndTagFinder.IsMatch(line) && !TinyInkParser.DivertFinder.IsMatch(line);
        }
    }
}
