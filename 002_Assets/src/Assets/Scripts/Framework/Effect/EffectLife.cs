/*
 * Data only: three GameObject references and two float timings, with no logic.
 */
using UnityEngine;

public class EffectLife : MonoBehaviour
{
	public GameObject birth;
	public GameObject normal;
	public GameObject destroy;
	public float birth_time;
	public float destroy_time;
}
