using UnityEngine;
using System;

/// <summary>
/// Inherit from this base class to create a singleton.
/// e.g. public class MyClassName : Singleton<MyClassName> {}
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static readonly bool DEBUG_ENABLED = false;

	// Check to see if we're about to be destroyed.
	private static bool applicationIsQuitting = false;

	// Lock object for thread safety
	private static object _lock = new object();

	private static T _instance;

	// Singleton instance
	public static T Instance
	{
		get
		{
			// While the quitting flag is set, the getter returns null instead of creating a new
			// object, so callers reached during shutdown must handle a null Instance.
			if (applicationIsQuitting)
			{
				Debug.LogWarningFormat(
					string.Format("[Singleton] Instance '{0}' already destroyed on application quit." +
								  " Won't create again - returning null.", typeof(T)));
				return null;
			}

			// Lock 
			lock (_lock)
			{
				// Unity's overloaded == makes a destroyed instance read as null, so a destroyed
				// singleton is looked up or created again on next access.
				if (_instance == null)
				{
					// An instance already placed in the scene takes priority over a generated one.
					_instance = (T)FindObjectOfType(typeof(T));

					// With duplicates present, every copy is logged and whichever one was found
					// first is returned; nothing is created.
					if (FindObjectsOfType(typeof(T)).Length > 1)
					{
						Debug.LogErrorFormat("[Singleton] Something went really wrong" +
							" - there should never be more than 1 singleton!" +
							" Reopening the scene might fix it.");
						foreach (var obj in FindObjectsOfType(typeof(T)))
						{
							Debug.LogErrorFormat("Multiple singletons of type {0} detected. Found on {1}", typeof(T).ToString(), obj);
						}
						return _instance;
					}

					if (_instance == null)
					{
						// Reached only when the scene has no instance of T.
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = "(singleton) " + typeof(T).ToString();

						// check the options set in the SingletonOptions attribute
						var options = System.Attribute.GetCustomAttribute(typeof(T), typeof(SingletonOptions)) as SingletonOptions;
						// A type without the attribute gets default options, so its generated
						// object is destroyed on the next scene load.
						if (options == null)
						{
							options = new SingletonOptions();
						}

						if (options.DontDestroyOnLoad)
						{
							DontDestroyOnLoad(singleton);
						}

						if (DEBUG_ENABLED)
						{
							Debug.LogFormat(
								string.Format("[Singleton] An instance of {0} is needed in the scene, so '{1}' was created with options: {2}",
									typeof(T), singleton, options));
						}
					}
					else if (DEBUG_ENABLED)
					{
						Debug.LogFormat(
							string.Format("[Singleton] Using instance already created: {0}", _instance.gameObject.name));
					}
				}
				return _instance;
			}
		}
	}

	public void OnDestroy()
	{
	}
}

/// <summary>
/// Attribute can be set to the class inherited from Singleton<> to
/// customize its singleton options.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class SingletonOptions : System.Attribute
{
	/// <summary>
	/// If true, the singleton will not be destroyed on the next scene change.
	/// </summary>
	public bool DontDestroyOnLoad = false;

	public override string ToString()
	{
		return string.Format("[DontDestroyOnLoad:{0}]",
			DontDestroyOnLoad);
	}
}
