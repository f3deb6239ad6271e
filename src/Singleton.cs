public class Singleton<T> where T : new()
{
	static T instance;

	protected Singleton (){
	}

	private static readonly object _lock = new object();

	public static bool Exists{
		get{
			return !(Singleton<T>.instance == null);
		}
	}

	public static T Instance {
		get{ 
			if (Singleton<T>.instance == null)
			{
				// The second null check inside the lock stops two threads both constructing an
				// instance.
				lock (_lock)
				{
					if (Singleton<T>.instance == null)
					{
						// For a value-type T, default(T) is never null, so the instance stays
						// default and no constructor runs.
						Singleton<T>.instance = ((default(T) == null) ? new T() : default(T));
					}
				}
			}
			return Singleton<T>.instance;
		}
	}
}
