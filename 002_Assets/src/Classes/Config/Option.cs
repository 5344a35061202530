/*
 * Hides its game object on start; Open shows it again and OnCloseClick hides it.
 */
using UnityEngine;

namespace AVG
{
    public class Option : MonoBehaviour
    {
        void Start()
        {
            gameObject.SetActiveEx(false);
        }

        public void Open()
        {
            gameObject.SetActiveEx(true);
        }

        public void OnCloseClick()
        {
            gameObject.SetActiveEx(false);
        }
    }
}
