/*
 * After each enable, walks PosTimeList in order and snaps the transform to an entry once the
 * scaled time since enable exceeds that entry's time. Tracking stops after the last entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectPosSet : EffectBase
{
	[Serializable]
	public class PosTime
	{
		public Vector3 vect;
		public float time;
	}

	public bool UseLocalPos = true;
	public List<PosTime> PosTimeList = new List<PosTime>();

	private bool is_start;
	private int cur_index;
	private float cur_time;

	private void OnEnable()
	{
		is_start = true;
		cur_index = 0;
		cur_time = 0;
	}

	private void Update()
	{
		if (is_start)
		{
			if (cur_index >= PosTimeList.Count)
			{
				is_start = false;
				return;
			}

			cur_time += GetDeltaTime();
			// Only one entry is applied per frame, so entries with equal times land on successive
			// frames.
			if (cur_time > PosTimeList[cur_index].time)
			{
				if (UseLocalPos)
				{
					transform.localPosition = PosTimeList[cur_index].vect;
				}
				else
				{
					transform.position = PosTimeList[cur_index].vect;
				}

				cur_index++;
			}
		}
	}
}
