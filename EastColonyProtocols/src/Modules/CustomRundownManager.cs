/*
 * Harmony postfix on the rundown page's icon status update. After the game sets an icon's status,
 * any icon whose accessibility is Event gets its decrypt-error text replaced with a fixed error
 * string. Other icons are left as the game set them.
 */
using CellMenu;
using HarmonyLib;

namespace Modules
{
	public class CustomRundownManager
	{
		[HarmonyPatch(typeof(CM_PageRundown_New), "SetIconStatus")]
		public class Patch_CM_PageRundown_New
		{
			public static void Postfix(CM_PageRundown_New __instance, CM_ExpeditionIcon_New icon, eExpeditionIconStatus wantedStatus,
				ref string mainFinishCount, ref string secondFinishCount, ref string thirdFinishCount, ref string allFinishedCount)
			{
				if(icon.Accessibility == GameData.eExpeditionAccessibility.Event)
					icon.m_decryptErrorText.text = "://err: UNABLE TO DECRYPT";
			}
		}
	}
}
