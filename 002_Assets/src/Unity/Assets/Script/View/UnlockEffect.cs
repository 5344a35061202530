/*
 * Shows a module's lock, or a one-time unlock effect, each time the object is enabled. A locked
 * module shows the lock. The first time an open module is seen, its name is appended to a
 * per-user, colon-separated local record and the effect plays for 1.5 seconds; later enables show
 * neither.
 */
using System;
using System.Collections;
using UnityEngine;

public class UnlockEffect : MonoBehaviour
{
	public enum UnlockModule
	{
		None,
		VELDEBEXRoleEffectView,
		StoreMainView,
		BuildingMergeView,
		CookingView,
		RolesStoryView,
		BookView,
		mapView,
		MemoryLotteryView,
		MultyBossView
	}

	public GameObject lockObj;

	public GameObject effectObj;

	[Space]
	public UnlockEffect.UnlockModule moduleName;

	private void OnEnable()
	{
		if (this.moduleName == UnlockEffect.UnlockModule.None)
		{
			UnityEngineExtensions.SetActiveEx(this.lockObj, false);
			UnityEngineExtensions.SetActiveEx(this.effectObj, false);
			return;
		}
		if (OpenModuleConfig.CheckOpenState(this.moduleName.ToString()))
		{
			string @string = LocalData.GetString(LocalDataType.ModuleUnlockEffect, PlayerModel.user_id, string.Empty);
			// A stored "BookView:mapView:" splits to "BookView", "mapView" and an empty tail,
			// which matches no module name.
			string[] source = @string.Split(new char[]
			{
				':'
			});
			if (Array.Exists<string>(source, (string s) => s == this.moduleName.ToString()))
			{
				UnityEngineExtensions.SetActiveEx(this.lockObj, false);
				UnityEngineExtensions.SetActiveEx(this.effectObj, false);
			}
			else
			{
				// The trailing colon keeps the next appended name separate.
				@string += this.moduleName.ToString();
				@string += ":";
				LocalData.SetString(LocalDataType.ModuleUnlockEffect, PlayerModel.user_id, @string);
				base.StartCoroutine(this.PlayEffect());
			}
		}
		else
		{
			UnityEngineExtensions.SetActiveEx(this.lockObj, true);
			UnityEngineExtensions.SetActiveEx(this.effectObj, false);
		}
	}

	private IEnumerator PlayEffect()
	{
		UnityEngineExtensions.SetActiveEx(this.lockObj, false);
		UnityEngineExtensions.SetActiveEx(this.effectObj, true);
		yield return new WaitForSeconds(1.5f);
		UnityEngineExtensions.SetActiveEx(this.effectObj, false);
		yield break;
	}
}
