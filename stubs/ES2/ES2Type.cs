// Stand-in for Easy Save 2's ES2Type and ES2TypeManager (the Easy Save 2 library is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;

public class ES2Type {
	public Type type;

	protected ES2Type(Type type) {
		this.type = type;
	}

	public virtual void Write(object data, ES2Writer writer) {
		throw new NotSupportedException(GetType() + " does not write " + type);
	}

	public virtual void Read(ES2Reader reader, object c) {
		throw new NotSupportedException(GetType() + " does not read into " + type);
	}
}

public static class ES2TypeManager {
	static readonly Dictionary<Type, ES2Type> types = new Dictionary<Type, ES2Type>();
	static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

	// Looks for the exact type first, then for the nearest base type; null when none serializes it.
	public static ES2Type GetES2Type(Type type) {
		Scan();
		for (var t = type; t != null; t = t.BaseType) {
			if (types.TryGetValue(t, out var es2)) {
				return es2;
			}
		}
		return null;
	}

	static bool Sees(Assembly asm) {
		var own = typeof(ES2Type).Assembly;
		return asm == own || Array.Exists(asm.GetReferencedAssemblies(), n => n.Name == own.GetName().Name);
	}

	// Assemblies loaded after an earlier scan are scanned on the next call.
	static void Scan() {
		foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
			if (!scanned.Add(asm) || asm.IsDynamic || !Sees(asm)) {
				continue;
			}
			Type[] candidates;
			try {
				candidates = asm.GetTypes();
			} catch (ReflectionTypeLoadException e) {
				candidates = e.Types;
			}
			foreach (var t in candidates) {
				if (t == null || t.IsAbstract || t.ContainsGenericParameters || !typeof(ES2Type).IsAssignableFrom(t)
					|| t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) {
					continue;
				}
				var es2 = (ES2Type)Activator.CreateInstance(t, true);
				if (es2.type != null) {
					types.TryAdd(es2.type, es2);
				}
			}
		}
	}
}
