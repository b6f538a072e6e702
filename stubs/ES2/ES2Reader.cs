// Stand-in for Easy Save 2's ES2Reader (the Easy Save 2 library is not available here).
using System;
using System.Collections.Generic;
using System.IO;

public class ES2Reader : IDisposable {
	readonly string path;
	readonly Dictionary<string, ES2Store.Entry> tags;

	ES2Reader(string path, Dictionary<string, ES2Store.Entry> tags) {
		this.path = path;
		this.tags = tags;
	}

	public static ES2Reader Create(string identifier, ES2Settings settings) {
		ES2Store.Parse(identifier, out var path, out _);
		var tags = ES2Store.Read(path, settings);
		if (tags == null) {
			throw new FileNotFoundException("ES2: no such file", path);
		}
		return new ES2Reader(path, tags);
	}

	public bool TagExists(string tag) {
		return tags.ContainsKey(tag);
	}

	public T Read<T>(string tag) {
		return ES2Store.Decode<T>(tags, tag, path);
	}

	public HashSet<T> ReadHashSet<T>(string tag) {
		return Read<HashSet<T>>(tag);
	}

	/// <summary>
	/// Empty in this stub, since Create already read the whole file; Easy Save 2's reader closes
	/// its file stream here.
	/// </summary>
	public void Dispose() {
	}
}
