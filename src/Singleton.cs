/// <summary>
/// Lazily creates one shared T per closed generic type on the first Instance read; Exists checks
/// without creating it.
/// </summary>
public class Singleton<T> where T : new()
{
	static T instance;

	protected Singleton (){
	}

	private static readonly object _lock = new object();

	public static bool Exists{
		get{
			return instance != null;
		}
	}

	public static T Instance {
		get{ 
			if (instance == null)
			{
				lock (_lock)
				{
					// Another thread may have created it while this one waited for the lock.
					if (instance == null)
					{
						instance = new T();
					}
				}
			}
			return instance;
		}
	}
}
