/*
 * A base for components that allow one live instance per type, kept across scene loads and exposed
 * through Instance, which stays null until the first Awake.
 */
using UnityEngine;

// SingletonMonoBehaviourを継承したクラスを作成する時、クラス定義に SingletonMonoBehaviour<クラス名> と記述する必要がある (ジェネリック型の継承)。
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T> {
	// SingletonMonoBehaviourを継承したクラスのインスタンス (このクラスのインスタンスではない)
	private static T uniqueInstance;

    public static bool Exists { get; private set; }

    public static T Instance
    {
		get {
			return uniqueInstance;
		}
	}
	
	protected virtual void Awake ()
    {
		DontDestroyOnLoad(this);

		if (uniqueInstance == null) {
			uniqueInstance = (T)this;
			Exists = true;
		} else if(uniqueInstance != this) {
			// A second, different instance throws from its Awake.
			throw new System.InvalidOperationException("Cannot have two instances of a SingletonMonoBehaviour : " + typeof(T).ToString() + ".");
		}
	}

	protected virtual void OnDestroy () {
		// Only the registered instance clears the reference, so destroying a duplicate leaves it
		// in place.
		if (uniqueInstance == this) {
			Exists = false;
			uniqueInstance = null;
		}
	}

	/// <summary>
	/// コンポーネントを追加する。
	/// 既に存在する場合は追加しない。
	/// </summary>
	/// <typeparam name="S">追加するコンポーネント。</typeparam>
	/// <returns>追加したコンポーネント</returns>
	protected S AddComponent<S> () where S : Component {						
		// Returns the existing component when there is one, instead of adding a second.
		S comp = GetComponent<S>();
		if (comp == null) {
			comp = gameObject.AddComponent<S>();
		}						
		
		return comp;		
	}	
}
