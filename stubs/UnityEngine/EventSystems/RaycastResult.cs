// Stand-in for UnityEngine.EventSystems.RaycastResult: one object hit by a UI raycast.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Only gameObject is kept; Unity's also has distance, module and more.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
