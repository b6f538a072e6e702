using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    /// <summary>
    /// Abstract superclass that forms the root of the ZalnoFen command inheritance tree.
    /// </summary>
    public abstract class ZalnoFenCommand : Command
    {
        /// <summary>
        /// Adds no members of its own; this is the shared base type for this command set.
        /// </summary>
        protected ZalnoFenCommand()
        {
        }
    }
}
