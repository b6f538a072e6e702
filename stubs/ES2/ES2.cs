// Stand-in for Easy Save 2's ES2 static API (the Easy Save 2 library is not available here).
using System.Collections.Generic;
using UnityEngine;

public static class ES2 {
	public static bool Exists(string identifier, ES2Settings settings) {
		ES2Store.Parse(identifier, out var path, out var tag);
		var tags = ES2Store.Read(path, settings);
		return tags != null && (tag == null || tags.ContainsKey(tag));
	}

	// Deletes the whole file; the game never deletes a single tag.
	public static void Delete(string identifier, ES2Settings settings) {
		ES2Store.Parse(identifier, out var path, out _);
		ES2Store.Delete(path, settings);
	}

	public static void Delete(string identifier) {
		Delete(identifier, null);
	}

	public static void Save<T>(T param, string identifier, ES2Settings settings) {
		ES2Store.Parse(identifier, out var path, out var tag);
		var tags = tag == null ? null : ES2Store.Read(path, settings);
		tags ??= new Dictionary<string, ES2Store.Entry>();
		tags[tag ?? ES2Store.WholeFile] = ES2Store.Encode(param);
		ES2Store.Write(path, settings, tags);
	}

	public static T Load<T>(string identifier, ES2Settings settings) {
		ES2Store.Parse(identifier, out var path, out var tag);
		return ES2Store.Decode<T>(ES2Store.Read(path, settings), tag ?? ES2Store.WholeFile, path);
	}

	public static List<T> LoadList<T>(string identifier, ES2Settings settings) {
		return Load<List<T>>(identifier, settings);
	}

	public static HashSet<T> LoadHashSet<T>(string identifier) {
		return Load<HashSet<T>>(identifier, null);
	}

	// Only the size is kept: the stand-in has no pixels to encode.
	public static void SaveImage(Texture2D texture, string path) {
		Save(new[] { texture.width, texture.height }, path, null);
	}

	public static Texture2D LoadImage(string path) {
		if (!Exists(path, null)) {
			return null;
		}
		var size = Load<int[]>(path, null);
		return new Texture2D(size[0], size[1]);
	}
}
