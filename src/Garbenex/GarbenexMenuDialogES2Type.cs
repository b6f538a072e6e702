/*
 * Flattens the menu's live payloads into five parallel arrays, one per payload field, each written
 * under its own tag built from TagPrefix. Read reads the same five arrays back, rebuilds payload i
 * from element i of each, and hands the list to the menu's Restore. Only the text tag decides
 * whether a save holds options.
 */
using System.Collections.Generic;

namespace Garbenex {
    /// <summary>
    /// Saves the options an open menu shows (its live payloads) and rebuilds the menu on load; a
    /// save without options leaves no menu open.
    /// </summary>
    public class GarbenexMenuDialogES2Type : ES2Type, IES2PrefixedType {
        public string TagPrefix { get; set; }

        public GarbenexMenuDialogES2Type() : base(typeof(GarbenexMenuDialog)) {
        }

        /// <summary>
        /// With TagPrefix "menu", Tag("idx") gives "menu:idx", so menus with different prefixes can
        /// share one file.
        /// </summary>
        private string Tag(string field) {
            return TagPrefix + ":" + field;
        }

        public override void Write(object data, ES2Writer writer) {
            var payloads = ((GarbenexMenuDialog)data).LivePayloads;
            var count = payloads.Count;
            var idx = new int[count];
            var texts = new string[count];
            var interactables = new bool[count];
            var blocks = new string[count];
            var factions = new int[count];
            for (int i = 0; i < count; ++i) {
                idx[i] = payloads[i].idx;
                texts[i] = payloads[i].text;
                interactables[i] = payloads[i].interactable;
                blocks[i] = payloads[i].targetBlockName;
                // The faction enum is stored as its int value and cast back on read.
                factions[i] = (int)payloads[i].faction;
            }
            writer.Write(idx, Tag("idx"));
            writer.Write(texts, Tag("text"));
            writer.Write(interactables, Tag("interactable"));
            writer.Write(blocks, Tag("targetBlockName"));
            writer.Write(factions, Tag("faction"));
        }

        public override void Read(ES2Reader reader, object c) {
            var payloads = new List<GarbenexOptionPayload>();
            if (reader.TagExists(Tag("text"))) {
                var idx = reader.Read<int[]>(Tag("idx"));
                var texts = reader.Read<string[]>(Tag("text"));
                var interactables = reader.Read<bool[]>(Tag("interactable"));
                var blocks = reader.Read<string[]>(Tag("targetBlockName"));
                var factions = reader.Read<int[]>(Tag("faction"));
                // The count comes from the text array; the other four arrays are indexed alongside
                // it, so all five must come from the same Write.
                for (int i = 0; i < texts.Length; ++i) {
                    payloads.Add(new GarbenexOptionPayload(idx[i], texts[i], interactables[i], blocks[i],
                        (GarbenexFaction)factions[i]));
                }
            }
            ((GarbenexMenuDialog)c).Restore(payloads);
        }
    }
}
