/*
 * Static flags shared by the drama patches. BossFight forces the combat check, and
 * OverrideDramaStateCheck both decides on and performs a jump to Combat or Encounter before the
 * sneaking and alert updates run.
 */
namespace EastColonyProtocols.Managers
{
    public static class DramaStateManager
    {
        /// <summary>
        /// A getter with side effects, where Combat wins over Encounter. For example, with
        /// BossFight set, GoToCombat reads true, the state switches to Combat and the caller's
        /// update is skipped. With AllowEncounter false, nothing changes.
        /// </summary>
        public static bool OverrideDramaStateCheck
        {
            get
            {
                if (!AllowEncounter)
                {
                    return false;
                }
                if (DramaManager.GoToCombat)
                {
                    DramaManager.ChangeState(DRAMA_State.Combat, true);
                    return true;
                }
                if (DramaManager.GoToEncounter)
                {
                    DramaManager.ChangeState(DRAMA_State.Encounter, true);
                    return true;
                }
                return false;
            }
        }

        public static bool BossFight = false;
        public static bool AllowEncounter = true;
    }
}
