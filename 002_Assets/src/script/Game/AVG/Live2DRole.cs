/*
 * Holds one Live2D model under this node and remembers its sorting and motion settings. AddLive2D
 * loads a prefab by name in place of the current one, and when the load returns it applies the
 * stored sorting and records the default motion as looping. SetOrder may come before the model
 * exists, since the order is applied again after loading; SetTouchEnabled and SetMotion only
 * record values.
 */
using UnityEngine;

namespace AVG
{
    /// <summary>
    /// 显示一个 Live2D 角色的节点: 加载模型, 排序层, 点击开关, 动作
    /// </summary>
    public class Live2DRole : MonoBehaviour
    {
        // 没有指定动作时播放的动作
        public string DefMotion = "idle";

        public GameObject Model { get; private set; }
        public string ModelName { get; private set; }
        public string SortingLayer { get; private set; }
        public int SortingOrder { get; private set; }
        public bool TouchEnabled { get; private set; }
        public string Motion { get; private set; }
        public bool MotionLoop { get; private set; }
        public string NextMotion { get; private set; }

        /// <summary>
        /// 加载模型 Live2D/name/name, 替换当前模型
        /// </summary>
        public void AddLive2D(string name, Callback_Prefab callback)
        {
            // Asking for the model already shown skips the load and hands that model straight to
            // the callback.
            if (Model != null && ModelName == name)
            {
                if (callback != null)
                {
                    callback(Model);
                }
                return;
            }
            RemoveLive2D();
            ModelName = name;
            Loader.LoadPrefab("Live2D/" + name + "/" + name, transform, ret =>
            {
                Model = ret as GameObject;
                ApplyOrder();
                SetMotion(DefMotion, true, string.Empty);
                if (callback != null)
                {
                    callback(Model);
                }
            });
        }

        public void RemoveLive2D()
        {
            if (Model != null)
            {
                Destroy(Model);
            }
            Model = null;
            ModelName = null;
        }

        public void SetOrder(string sortingLayer, int order)
        {
            SortingLayer = sortingLayer;
            SortingOrder = order;
            ApplyOrder();
        }

        void ApplyOrder()
        {
            // Nothing is applied until both a model and a layer exist; SortingLayer stays null
            // until SetOrder first runs.
            if (Model == null || SortingLayer == null)
            {
                return;
            }
            // Passing true includes inactive children, so renderers switched on later keep the
            // same order.
            foreach (Renderer r in Model.GetComponentsInChildren<Renderer>(true))
            {
                r.sortingLayerName = SortingLayer;
                r.sortingOrder = SortingOrder;
            }
        }

        public void SetTouchEnabled(bool enabled)
        {
            TouchEnabled = enabled;
        }

        /// <summary>
        /// 播放动作, 不循环的动作结束后播放 next (为空时回到默认动作)
        /// </summary>
        public void SetMotion(string motion, bool loop, string next)
        {
            Motion = motion;
            MotionLoop = loop;
            // An empty or null next falls back to DefMotion: SetMotion("wave", false, "") records
            // NextMotion "idle" with the default DefMotion.
            NextMotion = string.IsNullOrEmpty(next) ? DefMotion : next;
        }
    }
}
