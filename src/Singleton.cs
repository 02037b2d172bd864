/// <summary>
/// One lazily made instance of a plain class, shared by everyone who asks for it.
/// </summary>
public class Singleton<T> where T : class, new() {
	private static T instance;

	public static T get {
		get {
			if (instance == null) {
				instance = new T();
			}
			return instance;
		}
	}
}
