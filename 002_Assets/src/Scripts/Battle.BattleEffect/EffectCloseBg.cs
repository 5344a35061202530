/*
 * Unity component with an empty Start, so it does nothing once attached.
 */
using static BattleECS;
using UnityEngine;

public class EffectCloseBg : MonoBehaviour {

	void Start () {
		
	}
	
}
