// Stand-in for Fungus's StringSubstituter (fills {$Key} from the enabled flowcharts; Fungus is not available here).
namespace Fungus {
	public class StringSubstituter {
		/// <summary>Replaces {$Key} with the variable of that key in any enabled Flowchart; unknown keys stay.</summary>
		public virtual string SubstituteStrings(string input) {
			if (string.IsNullOrEmpty(input) || input.IndexOf("{$") < 0) {
				return input;
			}
			var result = input;
			foreach (var flowchart in Flowchart.CachedFlowcharts.ToArray()) {
				if (flowchart != null) {
					result = flowchart.SubstituteVariables(result);
				}
			}
			return result;
		}
	}
}
