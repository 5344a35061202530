/*
 * Keeps its GameObject alive across scene loads, starting from Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class DontDestory : MonoBehaviour {

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

}
