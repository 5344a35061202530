/*
 * Treats EndPos as an offset, so the target becomes start plus EndPos.
 */
using UnityEngine;
namespace Anim
{
    public class MoveBy : MoveTo
    {
        public override void OnStart()
        {
            base.OnStart();
            EndPos = _startPos + EndPos;
        }
    }
}
