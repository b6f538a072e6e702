// Stand-in for Easy Save 2's ES2Writer (the Easy Save 2 library is not available here).
using System;
using System.Collections.Generic;

public class ES2Writer : IDisposable {
	readonly string path;
	readonly ES2Settings settings;
	readonly Dictionary<string, ES2Store.Entry> pending = new Dictionary<string, ES2Store.Entry>();

	ES2Writer(string path, ES2Settings settings) {
		this.path = path;
		this.settings = settings;
	}

	public static ES2Writer Create(string identifier, ES2Settings settings) {
		ES2Store.Parse(identifier, out var path, out _);
		return new ES2Writer(path, settings);
	}

	public void Write<T>(T param, string tag) {
		pending[tag] = ES2Store.Encode(param);
	}

	// Tags written so far replace the file's tags of the same name; the file's other tags stay.
	public void Save(bool checkForOverwrite) {
		var tags = ES2Store.Read(path, settings) ?? new Dictionary<string, ES2Store.Entry>();
		foreach (var kv in pending) {
			tags[kv.Key] = kv.Value;
		}
		ES2Store.Write(path, settings, tags);
		pending.Clear();
	}

	public void Dispose() {
		pending.Clear();
	}
}
