/*
 * Gives the script handlers the dialog and stage components. Each is found with FindObjectOfType
 * on first use and then cached. Unity's overloaded null check treats a destroyed component as
 * null, so the next access searches again. The setters let a scene assign them directly.
 */
using UnityEngine;

namespace AVG
{
    // AVG界面的引用
    public static class UI
    {
        private static Dialog _dialog;
        private static Stage _stage;

        public static GameObject Menus;

        public static Dialog Dialog
        {
            get
            {
                if (_dialog == null)
                {
                    _dialog = (Dialog)Object.FindObjectOfType(typeof(Dialog));
                }
                return _dialog;
            }
            set { _dialog = value; }
        }

        public static Stage Stage
        {
            get
            {
                if (_stage == null)
                {
                    _stage = (Stage)Object.FindObjectOfType(typeof(Stage));
                }
                return _stage;
            }
            set { _stage = value; }
        }
    }
}
