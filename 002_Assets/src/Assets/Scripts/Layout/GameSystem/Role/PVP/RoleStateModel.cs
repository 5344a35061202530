/*
 * Static table of each role's use state, keyed by role id. It is filled from a JSON object whose
 * keys are role ids and whose values carry a location number, and it is changed one entry at a
 * time by AddState and RemoveState.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class RoleStateModel 
{
	public static void LoadFromjson(JsonData data)
	{
		// Null or array data is ignored. Loading only adds or overwrites entries, so ids missing
		// from the object keep their earlier state.
		if (data == null ||data.IsArray)
			return;

		var dict = data.ToObject();
		foreach(var pair in dict)
		{
			int roleID = pair.Key.ToInt();
			RoleUseState state = (RoleUseState)pair.Value["location"].ToInt();

			m_roleStates[roleID] = state;
		}
	}

	public static  RoleUseState GetState(int role_id)
	{
		if(m_roleStates.ContainsKey(role_id))
			return m_roleStates[role_id];

		return RoleUseState.None;
	}

	public static bool InTeam(int role_id)
	{
		if(m_roleStates.ContainsKey(role_id))
			return m_roleStates[role_id] == RoleUseState.Team;

		return false;
	}

	public static void RemoveState(int role_id)
	{
		if(m_roleStates.ContainsKey(role_id))
			m_roleStates.Remove(role_id);
	}

	public static void AddState(int role_id , RoleUseState state)
	{
		m_roleStates[role_id] = state;
	}

	static Dictionary<int ,RoleUseState> m_roleStates = new Dictionary<int, RoleUseState>();
}
