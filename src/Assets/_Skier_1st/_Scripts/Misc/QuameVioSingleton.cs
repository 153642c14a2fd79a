/*
 * Singleton base with lazy lookup. Inst returns the cached T, but searches the scene again
 * whenever the cache is null or its object is inactive in the hierarchy. Awake replaces the cache
 * with a fresh search result.
 */
using UnityEngine;

public abstract class QuameVioSingleton<T> : MonoBehaviour where T : QuameVioSingleton<T>
{
    static T _inst;

    public static T Inst
    {
        get
        {
            if(_inst == null || !_inst.gameObject.activeInHierarchy)
            {
                _inst = FindObjectOfType<T>();
            }
            return _inst;
        }
    }


    void Awake()
    {
        _inst = FindObjectOfType<T>();
    }

}
