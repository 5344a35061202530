using BattleECS;
using UnityEngine;

public class EffectCloseBg : MonoBehaviour {

	void Start () {
		
	}
	
}
