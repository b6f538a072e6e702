// Stand-in for Fungus's Character, Stage and CustomTag (Fungus is not available here).
using System.Collections.Generic;
using UnityEngine;

namespace Fungus {
	/// <summary>A speaker: the name and colour a SayDialog shows, and optionally its own SayDialog.</summary>
	public class Character : MonoBehaviour {
		[SerializeField] private string nameText = "";
		[SerializeField] private Color nameColor = Color.white;
		[SerializeField] private SayDialog setSayDialog;

		/// <summary>The display name; the GameObject's name when none is set.</summary>
		public string NameText { get { return string.IsNullOrEmpty(nameText) ? gameObject.name : nameText; } set { nameText = value; } }

		public Color NameColor { get { return nameColor; } set { nameColor = value; } }

		public SayDialog SetSayDialog { get { return setSayDialog; } set { setSayDialog = value; } }
	}

	/// <summary>Where portraits stand; it keeps which characters are dimmed (portrait art is not modelled).</summary>
	public class Stage : MonoBehaviour {
		private static readonly List<Stage> activeStages = new List<Stage>();

		[SerializeField] private bool dimPortraits;
		[SerializeField] private List<Character> charactersOnStage = new List<Character>();
		private readonly HashSet<Character> dimmed = new HashSet<Character>();

		static Stage() {
			Engine.ResetRequested += () => activeStages.Clear();
		}

		public static List<Stage> ActiveStages { get { return activeStages; } }

		public bool DimPortraits { get { return dimPortraits; } set { dimPortraits = value; } }

		public List<Character> CharactersOnStage { get { return charactersOnStage; } }

		public void SetDimmed(Character character, bool dimmedState) {
			if (character == null) {
				return;
			}
			if (dimmedState) {
				dimmed.Add(character);
			} else {
				dimmed.Remove(character);
			}
		}

		public bool IsDimmed(Character character) {
			return character != null && dimmed.Contains(character);
		}

		private void OnEnable() {
			if (!activeStages.Contains(this)) {
				activeStages.Add(this);
			}
		}

		private void OnDisable() {
			activeStages.Remove(this);
		}
	}

	/// <summary>A text tag that Say commands replace before writing (start and end symbols with their replacements).</summary>
	public class CustomTag : MonoBehaviour {
		public static List<CustomTag> activeCustomTags = new List<CustomTag>();

		[SerializeField] private string tagStartSymbol = "";
		[SerializeField] private string tagEndSymbol = "";
		[SerializeField] private string replaceTagStartWith = "";
		[SerializeField] private string replaceTagEndWith = "";

		static CustomTag() {
			Engine.ResetRequested += () => activeCustomTags.Clear();
		}

		public string TagStartSymbol { get { return tagStartSymbol; } set { tagStartSymbol = value; } }

		public string TagEndSymbol { get { return tagEndSymbol; } set { tagEndSymbol = value; } }

		public string ReplaceTagStartWith { get { return replaceTagStartWith; } set { replaceTagStartWith = value; } }

		public string ReplaceTagEndWith { get { return replaceTagEndWith; } set { replaceTagEndWith = value; } }

		private void OnEnable() {
			if (!activeCustomTags.Contains(this)) {
				activeCustomTags.Add(this);
			}
		}

		private void OnDisable() {
			activeCustomTags.Remove(this);
		}
	}
}
