/*
 * Spine effect behaviours: SpineBoneEffect pins its object to a named skeleton bone,
 * SpineEffectAutoRelease destroys its object after a set time, and SpineEffectMoveToTarget slides
 * its object linearly toward a target's position.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SpineBoneEffect : MonoBehaviour
{
    public string Target;

    public Transform SpineTransforn;
    [HideInInspector]
    public Bone Bone;
    RectTransform _screen;

    /// <summary>
    /// When false, the position is set once in BindBone and then stays put.
    /// </summary>
    public bool AlwaysBind = true;

	// Use this for initialization
	void Start () {

        if (SpineTransforn != null)
        {
            
            BindBone(SpineTransforn.GetComponent<SkeletonAnimation>());
        }   
	}



    public void BindBone(SkeletonAnimation spine)
    {
        // Set before UpdatePosition runs; Update only calls it once Bone is bound.
        _screen = BattleECS.ECS.Screen.GetComponent<RectTransform>();

        Bone = SpineManager.FindBone(spine, Target);
        SpineTransforn = spine.transform;

        UpdatePosition();
    }

    void Update()
    {
        if (Bone != null && AlwaysBind)
        {
            UpdatePosition();
        }
    }



    void UpdatePosition()
    {
        if (Bone != null)
        {
            // Bone offsets are scaled by both the skeleton's and the screen's local scale; e.g.
            // skeleton x 2, WorldX 10, scales 0.5 and 1 give x 7.
            transform.position = new Vector3(SpineTransforn.position.x + Bone.WorldX * SpineTransforn.localScale.x * _screen.localScale.x
                , SpineTransforn.position.y + Bone.WorldY * SpineTransforn.localScale.y * _screen.localScale.y
                , SpineTransforn.position.z);
        }
    }
}


public class SpineEffect_Player : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}

public class SpineEffectAutoRelease : MonoBehaviour
{
    public float Duration;
    public float ReleaseTime = 5;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Duration += Time.deltaTime;
        // Duration counts up in seconds, so with ReleaseTime 5 the object goes on the first frame
        // past five seconds.
        if(Duration > ReleaseTime)
        {
            Destroy(gameObject);
        }
    }
}

public class SpineEffectMoveToTarget : MonoBehaviour
{

    public GameObject Target;
    public Vector3 TargetOffset = Vector3.zero;

    public float Time = 1f;

    public float StartDelay;

    Vector3 _start;
    Vector3 _end;
    float _ct;
    // Use this for initialization
    void Start()
    {
        if (Target)
        {
            _start = transform.position;
            _end = Target.transform.position + TargetOffset;
            // Zero time snaps to the end and clears Target, so Update skips the division by Time.
            if (Time == 0)
            {
                transform.position = _end;
                Target = null;
            }
        }
        else
        {
            throw new System.Exception("该特效缺少一个对象");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Target != null && _ct < Time)
        {
            if (StartDelay > 0)
            {
                StartDelay -= UnityEngine.Time.deltaTime;
                return;
            }


            _ct += UnityEngine.Time.deltaTime;
            if (_ct > Time)
            {
                _ct = Time;
            }
            // Linear interpolation; with Time 2 and _ct 0.5 the object is a quarter of the way.
            transform.position = (_end - _start) * (_ct / Time) + _start;
        }
    }
}
