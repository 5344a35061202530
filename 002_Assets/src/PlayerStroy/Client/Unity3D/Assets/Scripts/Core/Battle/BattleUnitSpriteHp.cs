using UnityEngine;

public class BattleUnitSpriteHp : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }
}
