/*
 * Returns one shared instance of T per closed generic type. It is created on first call on a new
 * GameObject named after T, Init is called on it, and the cached static is returned after that.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private T obj;

    private static T instance;

    public static T Instance()
    {
        if (instance == null)
        {
            var go = new GameObject(typeof(T).ToString());
            instance = go.AddComponent<T>();
            (instance as SingletonMono<T>).Init();
        }
        return instance;
    }

    public void Init()
    {

    }
}
