// Stand-in for Easy Save 2's ES2Settings (the Easy Save 2 library is not available here).
public class ES2Settings {
	public enum SaveLocation { File, PlayerPrefs }

	public SaveLocation saveLocation;

	public ES2Settings(SaveLocation location) {
		saveLocation = location;
	}
}
