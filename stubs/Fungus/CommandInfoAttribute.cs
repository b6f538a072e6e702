// Stand-in for Fungus's CommandInfoAttribute and ILocalizable (Fungus is not available here).
using System;

namespace Fungus {
	/// <summary>Names a command for the editor's menu; nothing reads it in play.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CommandInfoAttribute : Attribute {
		public CommandInfoAttribute(string category, string commandName, string helpText) {
		}
	}

	public interface ILocalizable {
	}
}
