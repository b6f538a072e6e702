// Stand-in for Fungus's Writer (types text into a Text character by character; Fungus is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Fungus {
	/// <summary>
	/// Writes at writingSpeed characters per second of scaled time (0 or less: all at once). Understands the
	/// tags {b} {i} {color=x} {size=n} (and their closers, written as rich text), {w} / {w=s} (wait), {wi} (wait
	/// for input), {wc} (wait for input, then clear), {c} (clear), {s=n} / {/s} (speed) and {x} (stop writing).
	/// Other braces are written as they are. OnNextLineEvent ends a wait for input; while writing it finishes
	/// the text up to the next wait for input at once.
	/// </summary>
	public class Writer : MonoBehaviour {
		private static readonly Regex tagPattern = new Regex(@"\{(/?)(b|i|color|size|wi|wc|w|c|s|x)(?:=([^{}]*))?\}");

		[SerializeField] protected Text targetText;
		[SerializeField] protected float writingSpeed = 60f;

		private bool isWriting;
		private bool isWaitingForInput;
		private bool inputFlag;
		private int runId;

		private enum TokenKind { Char, Open, Close, Wait, WaitInput, WaitInputClear, Clear, Speed, SpeedReset, Exit }

		private struct Token {
			public TokenKind kind;
			public string text;
			public float number;
		}

		public bool IsWriting { get { return isWriting; } }

		public bool IsWaitingForInput { get { return isWaitingForInput; } }

		public Text TargetText { get { return targetText; } set { targetText = value; } }

		public float WritingSpeed { get { return writingSpeed; } set { writingSpeed = value; } }

		/// <summary>A click or key press: ends a wait for input, or hurries the writing.</summary>
		public virtual void OnNextLineEvent() {
			inputFlag = true;
		}

		/// <summary>Stops writing (or waiting) at once; the onComplete of that line is not called.</summary>
		public virtual void Stop() {
			runId++;
			isWriting = false;
			isWaitingForInput = false;
		}

		/// <summary>Starts writing content (after the current text when clear is false); onComplete runs when done.</summary>
		public virtual void Write(string content, bool clear, bool waitForInput, Action onComplete) {
			Stop();
			if (!gameObject.activeInHierarchy) {
				Debug.LogWarning("Writer on inactive " + name + " cannot write");
				return;
			}
			int id = runId;
			isWriting = true;
			inputFlag = false;
			var prefix = clear || targetText == null ? string.Empty : targetText.text;
			StartCoroutine(DoWrite(Tokenize(content ?? string.Empty), prefix, id, waitForInput, onComplete));
		}

		private IEnumerator DoWrite(List<Token> tokens, string prefix, int id, bool waitForInput, Action onComplete) {
			var written = new StringBuilder();
			var closers = new List<string>();
			float speed = writingSpeed;
			float budget = 0f;
			bool hurry = false;
			Show(prefix, written, closers);
			for (int i = 0; i < tokens.Count; i++) {
				var token = tokens[i];
				switch (token.kind) {
					case TokenKind.Char:
						if (!hurry && speed > 0f) {
							while (budget < 1f) {
								yield return null;
								if (id != runId) yield break;
								if (inputFlag) {
									inputFlag = false;
									hurry = true;
									break;
								}
								budget += speed * Time.deltaTime;
							}
							budget = Mathf.Max(0f, budget - 1f);
						}
						written.Append(token.text);
						break;
					case TokenKind.Open:
						written.Append('<').Append(token.text).Append('>');
						closers.Add("</" + TagName(token.text) + ">");
						break;
					case TokenKind.Close:
						var closer = "</" + token.text + ">";
						written.Append(closer);
						int open = closers.LastIndexOf(closer);
						if (open >= 0) closers.RemoveAt(open);
						break;
					case TokenKind.Wait:
						float waited = 0f;
						while (!hurry && waited < token.number) {
							Show(prefix, written, closers);
							yield return null;
							if (id != runId) yield break;
							if (inputFlag) {
								inputFlag = false;
								hurry = true;
							}
							waited += Time.deltaTime;
						}
						break;
					case TokenKind.WaitInput:
					case TokenKind.WaitInputClear:
						Show(prefix, written, closers);
						yield return WaitForInput(id);
						if (id != runId) yield break;
						hurry = false;
						budget = 0f;
						if (token.kind == TokenKind.WaitInputClear) {
							prefix = string.Empty;
							written.Length = 0;
						}
						break;
					case TokenKind.Clear:
						prefix = string.Empty;
						written.Length = 0;
						break;
					case TokenKind.Speed:
						speed = token.number;
						break;
					case TokenKind.SpeedReset:
						speed = writingSpeed;
						break;
					case TokenKind.Exit:
						i = tokens.Count;
						break;
				}
				Show(prefix, written, closers);
			}
			if (waitForInput) {
				yield return WaitForInput(id);
				if (id != runId) yield break;
			}
			isWriting = false;
			if (onComplete != null) {
				onComplete();
			}
		}

		private IEnumerator WaitForInput(int id) {
			isWaitingForInput = true;
			inputFlag = false;
			while (id == runId && !inputFlag) {
				yield return null;
			}
			inputFlag = false;
			if (id == runId) {
				isWaitingForInput = false;
			}
		}

		private void Show(string prefix, StringBuilder written, List<string> closers) {
			if (targetText == null) {
				return;
			}
			var shown = new StringBuilder(prefix).Append(written);
			for (int i = closers.Count - 1; i >= 0; i--) {
				shown.Append(closers[i]);
			}
			targetText.text = shown.ToString();
		}

		private static string TagName(string openTag) {
			int eq = openTag.IndexOf('=');
			return eq < 0 ? openTag : openTag.Substring(0, eq);
		}

		private static List<Token> Tokenize(string content) {
			var tokens = new List<Token>();
			int at = 0;
			foreach (Match match in tagPattern.Matches(content)) {
				AddChars(tokens, content.Substring(at, match.Index - at));
				at = match.Index + match.Length;
				bool closing = match.Groups[1].Value == "/";
				string tag = match.Groups[2].Value;
				string arg = match.Groups[3].Success ? match.Groups[3].Value : null;
				float number;
				bool hasNumber = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
				switch (tag) {
					case "b":
					case "i":
					case "color":
					case "size":
						if (closing) {
							tokens.Add(new Token { kind = TokenKind.Close, text = tag });
						} else {
							tokens.Add(new Token { kind = TokenKind.Open, text = arg == null ? tag : tag + "=" + arg });
						}
						break;
					case "w":
						tokens.Add(new Token { kind = TokenKind.Wait, number = hasNumber ? number : 1f });
						break;
					case "wi":
						tokens.Add(new Token { kind = TokenKind.WaitInput });
						break;
					case "wc":
						tokens.Add(new Token { kind = TokenKind.WaitInputClear });
						break;
					case "c":
						tokens.Add(new Token { kind = TokenKind.Clear });
						break;
					case "s":
						tokens.Add(closing || !hasNumber ? new Token { kind = TokenKind.SpeedReset } : new Token { kind = TokenKind.Speed, number = number });
						break;
					case "x":
						tokens.Add(new Token { kind = TokenKind.Exit });
						break;
				}
			}
			AddChars(tokens, content.Substring(at));
			return tokens;
		}

		private static void AddChars(List<Token> tokens, string text) {
			for (int i = 0; i < text.Length; i++) {
				// A surrogate pair is one character on screen.
				int length = char.IsHighSurrogate(text[i]) && i + 1 < text.Length ? 2 : 1;
				tokens.Add(new Token { kind = TokenKind.Char, text = text.Substring(i, length) });
				i += length - 1;
			}
		}
	}
}
