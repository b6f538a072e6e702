/*
 * Easy Save type with one tag, TagPrefix plus ":groups", so several logs can share one save file;
 * Write and Read must both use that same tag.
 */
namespace Garbenex {
    /// <summary>
    /// Saves the log as its frozen groups (GarbenexLogRollState.Freeze) and thaws them on load.
    /// </summary>
    public class GarbenexLogRollES2Type : ES2Type, IES2PrefixedType {
        public string TagPrefix { get; set; }

        public GarbenexLogRollES2Type() : base(typeof(GarbenexLogRollState)) {
        }

        private string GroupsTag {
            get { return TagPrefix + ":groups"; }
        }

        public override void Write(object data, ES2Writer writer) {
            writer.Write(((GarbenexLogRollState)data).Freeze(), GroupsTag);
        }

        public override void Read(ES2Reader reader, object c) {
            // A save without this tag leaves the log as it is instead of emptying it.
            if (reader.TagExists(GroupsTag)) {
                ((GarbenexLogRollState)c).Thaw(reader.Read<string[]>(GroupsTag));
            }
        }
    }
}
