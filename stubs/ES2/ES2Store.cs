// Stand-in for Easy Save 2's storage back end: tagged values as JSON in files, or in memory for PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

internal static class ES2Store {
	internal sealed class Entry {
		public string type;
		public string json;
	}

	internal const string WholeFile = "";
	static readonly Dictionary<string, Dictionary<string, Entry>> prefs = new Dictionary<string, Dictionary<string, Entry>>();

	// Public fields and settable properties only, so computed properties (normalized, grayscale) are skipped.
	static readonly JsonSerializerOptions options = new JsonSerializerOptions {
		IncludeFields = true,
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		TypeInfoResolver = new DefaultJsonTypeInfoResolver {
			Modifiers = {
				ti => {
					if (ti.Kind != JsonTypeInfoKind.Object) {
						return;
					}
					for (int i = ti.Properties.Count - 1; i >= 0; i--) {
						if (ti.Properties[i].Set == null) {
							ti.Properties.RemoveAt(i);
						}
					}
				}
			}
		}
	};

	static ES2Store() {
		Engine.ResetRequested += () => prefs.Clear();
	}

	internal static void Parse(string identifier, out string path, out string tag) {
		int q = identifier.IndexOf("?tag=", StringComparison.Ordinal);
		path = q < 0 ? identifier : identifier.Substring(0, q);
		tag = q < 0 ? null : identifier.Substring(q + 5);
		if (!Path.IsPathRooted(path)) {
			path = Path.Combine(Application.persistentDataPath, path);
		}
	}

	static bool InMemory(ES2Settings settings) {
		// PlayerPrefs saves go only to the in-memory dictionary, which is lost when the process
		// ends or Engine.ResetRequested fires; Easy Save 2 writes them to Unity's PlayerPrefs.
		return settings != null && settings.saveLocation == ES2Settings.SaveLocation.PlayerPrefs;
	}

	// Returns a copy of the file's tags, or null when there is no such file.
	internal static Dictionary<string, Entry> Read(string path, ES2Settings settings) {
		if (InMemory(settings)) {
			return prefs.TryGetValue(path, out var m) ? new Dictionary<string, Entry>(m) : null;
		}
		if (!File.Exists(path)) {
			return null;
		}
		var ret = new Dictionary<string, Entry>();
		// Files here are JSON objects of type and value per tag, as Write produces; Easy Save 2
		// uses its own binary format, which this parse would fail on.
		foreach (var kv in JsonNode.Parse(File.ReadAllText(path)).AsObject()) {
			ret[kv.Key] = new Entry { type = (string)kv.Value["type"], json = kv.Value["value"]?.ToJsonString() ?? "null" };
		}
		return ret;
	}

	internal static void Write(string path, ES2Settings settings, Dictionary<string, Entry> tags) {
		if (InMemory(settings)) {
			prefs[path] = new Dictionary<string, Entry>(tags);
			return;
		}
		var root = new JsonObject();
		foreach (var kv in tags) {
			root[kv.Key] = new JsonObject { ["type"] = kv.Value.type, ["value"] = JsonNode.Parse(kv.Value.json) };
		}
		var dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir)) {
			Directory.CreateDirectory(dir);
		}
		File.WriteAllText(path, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
	}

	internal static void Delete(string path, ES2Settings settings) {
		if (InMemory(settings)) {
			prefs.Remove(path);
		} else if (File.Exists(path)) {
			File.Delete(path);
		}
	}

	internal static Entry Encode<T>(T value) {
		var type = value == null ? typeof(T) : value.GetType();
		return new Entry { type = type.ToString(), json = JsonSerializer.Serialize(value, options) };
	}

	internal static T Decode<T>(Dictionary<string, Entry> tags, string tag, string path) {
		if (tags == null) {
			throw new FileNotFoundException("ES2: no such file", path);
		}
		if (!tags.TryGetValue(tag, out var e)) {
			throw new KeyNotFoundException("ES2: tag '" + tag + "' not found in " + path);
		}
		return JsonSerializer.Deserialize<T>(e.json, options);
	}
}
