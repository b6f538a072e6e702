/*
 * An empty PropertyAttribute used to mark fields; it carries no data or logic of its own.
 */
using UnityEngine;

namespace ZalnoFen {
	public class ReadOnlyAttribute : PropertyAttribute {
	}
}
