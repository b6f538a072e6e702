// Stand-in for Fungus's CommandInfoAttribute and ILocalizable (Fungus is not available here).
using System;

namespace Fungus {
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CommandInfoAttribute : Attribute {
		public CommandInfoAttribute(string category, string commandName, string helpText) {
			Category = category;
			CommandName = commandName;
			HelpText = helpText;
		}

		public string Category { get; }
		public string CommandName { get; }
		public string HelpText { get; }
	}

	public interface ILocalizable {
		string GetStandardText();
		void SetStandardText(string standardText);
		string GetDescription();
		string GetStringId();
	}
}
