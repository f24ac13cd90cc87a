/*
 * Plugin entry point and shared hub. Load applies every Harmony patch in the assembly and
 * registers the injected component types. Once the start menu appears, OnGameLoaded builds the
 * managers a single time, including CustomAlarmManager, which the chained puzzle hooks then call
 * on each puzzle setup and state change. Terminal commands pass through a list of handlers that
 * can swallow them, and the remaining helpers and patches toggle lights and turn one enemy type's
 * limbs to armor.
 */
using BepInEx;
using BepInEx.IL2CPP;
using BepInEx.Logging;
using ChainedPuzzles;
using Enemies;
using EastColonyProtocols.ALARM_TYPES;
using EastColonyProtocols.Managers;
using Modules;
using EastColonyProtocols.UpdateHandler;
using EastColonyProtocols.Utils;
using GameData;
using Globals;
using HarmonyLib;
using LevelGeneration;
using SNetwork;
using System;
using System.Collections.Generic;
using UnhollowerBaseLib;
using UnityEngine;


namespace EastColonyProtocols.EastColony
{
    [BepInPlugin("com.ECP.East-Colony", "ECP", "1.0.0")]
    public class CoreMain : BasePlugin
    {
        public const string MODNAME = "ECP";
        public const string AUTHOR = "evlania";
        public const string GUID = "com.ECP.East-Colony";
        public const string VERSION = "1.0.0";

        public static CustomAlarmManager CustomAlarmManager;

        /// <summary>
        /// Assigned in Load, and every static accessor and patch here reads through it.
        /// </summary>
        public static CoreMain Current;
        public int TriggerDoorAlarm;
        public int TriggerErrorAlarm;
        public bool Inited;
        public LG_WardenObjective_Reactor reactor;
        public List<EastColony_Alarm_Base> eastColony_Alarms;

        /// <summary>
        /// Checked in order by Patch_CommandInterpreter; a handler returns true when it has
        /// consumed the command.
        /// </summary>
        public List<Func<LG_ComputerTerminalCommandInterpreter,TERM_Command,string,string,string, bool>> OnInputEvents;

        public eEVENTS.EventListenerManager eventListenerManager;
        private LG_Warden_ReactorModifierManager reactorModifierManager; 
        
        public CoreMain()
        {
            eastColony_Alarms = new List<EastColony_Alarm_Base>();
            OnInputEvents = new List<Func<LG_ComputerTerminalCommandInterpreter, TERM_Command, string, string, string, bool>>();
        }
        public override void Load()
        {

            Harmony harmony = new Harmony(GUID);
            harmony.PatchAll();

            // Registering the injected types with Il2Cpp must happen before
            // AddComponent<CallBackHandler> in OnGameLoaded can create one.
            UnhollowerRuntimeLib.ClassInjector.RegisterTypeInIl2Cpp<CallBackHandler>();
            UnhollowerRuntimeLib.ClassInjector.RegisterTypeInIl2Cpp<CustomPUIMessage>();

            CoreMain.Current = this;
        }
        public void OnGameLoaded()
        {

            // Inited guards the set-up, so repeated calls leave the existing managers in place.
            if (Inited)
            {
                return;
            }
            else
            {
                ECPLogger.LogMessage("ECP INITIATED!");
            }

            TriggerDoorAlarm = 4;
            TriggerErrorAlarm = 5;

            Inited = true;
            eventListenerManager = new eEVENTS.EventListenerManager();

            reactorModifierManager = new LG_Warden_ReactorModifierManager();

            // The handler lives on its own GameObject that is kept across scene loads.
            CallBackHandler backHandler = new GameObject().AddComponent<CallBackHandler>();
            UnityEngine.Object.DontDestroyOnLoad(backHandler);

            CallBackManager = new CallBackManager();

            // Runs last: CustomAlarmManager stays null until this point, and the puzzle hooks
            // below depend on it being assigned.
            Setups();
        }
        public void Setups()
        {
            CustomAlarmManager = new CustomAlarmManager();
            CustomAlarmManager.Setup();
        }

        public static CallBackManager CallBackManager { get; set; }

        
        #region AlarmSetups
        public void OnAddSpecialAlarm(ChainedPuzzleInstance instance, ChainedPuzzleDataBlock data)
        {
            CoreMain.CustomAlarmManager.OnAddSpecialAlarm(instance, data);
        }
        public void OnSpecialAlarm_StateChanged(ChainedPuzzleInstance instance, pChainedPuzzleState oldState, pChainedPuzzleState newState, bool isRecall)
        {
            CoreMain.CustomAlarmManager.OnSpecialAlarm_StateChanged(instance, oldState, newState, isRecall);
        }

        #endregion

        #region Accessors

        public static eEVENTS.EventListenerManager ListenerManager => Current.eventListenerManager;

        /// <summary>
        /// Backed by an instance field on Current, so it needs Load to have run.
        /// </summary>
        public static LG_WardenObjective_Reactor Reactor { get => Current.reactor; set => Current.reactor = value; }

        public static LG_Warden_ReactorModifierManager ReactorModifierManager => Current.reactorModifierManager;


        #endregion

        #region Helpers Methods
        /// <summary>
        /// With UseLocalIndex false, zoneIndex is ignored and every zone on the floor is switched;
        /// with true, only zones whose LocalIndex equals zoneIndex are switched. Areas whose light
        /// list is null or empty are skipped.
        /// </summary>
        public void SetLightsEnabled(bool enabled, eLocalZoneIndex zoneIndex, bool UseLocalIndex = false)
        {
            Il2CppSystem.Collections.Generic.List<LG_Zone>.Enumerator enumerator = Builder.CurrentFloor.allZones.GetEnumerator();
            while (enumerator.MoveNext())
            {
                LG_Zone lg_Zone = enumerator.Current;
                if (lg_Zone != null && (!UseLocalIndex || lg_Zone.LocalIndex == zoneIndex))
                {

                    Il2CppSystem.Collections.Generic.List<LG_Area>.Enumerator enumerator2 = lg_Zone.m_areas.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        LG_Area lg_Area = enumerator2.Current;
                        bool hasLights = lg_Area.m_lights != null && lg_Area.m_lights.Count > 0;
                        if (hasLights)
                        {
                            foreach (LG_Light lg_Light in lg_Area.m_lights)
                            {
                                lg_Light.SetEnabled(enabled, "EASTCOLONY_Lights");
                            }
                        }
                    }
                }
            }

        }

        #endregion

        #region Init And Updates
        [HarmonyPatch(typeof(StartMainGame), "Start")]
        public class Patch_StartMainGame
        {
            /// <summary>
            /// when Game starts up and sees the start menu that is where we know the player is ready
            /// </summary>
            public static void Postfix()
            {
                CoreMain.Current.OnGameLoaded();
            }

        }

        #endregion

        #region Main Intercept Hooks

        [HarmonyPatch(typeof(LG_ComputerTerminalCommandInterpreter), "ReceiveCommand")]
        public class Patch_CommandInterpreter
        {
            /// <summary>
            /// Handlers run in list order, and the first one to return true ends the loop.
            /// Returning false then skips the game's own ReceiveCommand; if no handler returns
            /// true, the command is processed normally.
            /// </summary>
            public static bool Prefix(LG_ComputerTerminalCommandInterpreter __instance, TERM_Command cmd, string inputLine, string param1, string param2)
            {
                foreach (var func in CoreMain.Current.OnInputEvents)
                {
                    if (func(__instance, cmd, inputLine, param1, param2))
                    {
                        return false;
                    }
                }
                return true;
            }
           
        }
        #endregion

        #region Custom Alarm Hooks
        [HarmonyPatch(typeof(ChainedPuzzleInstance), "Setup")]
        public class Patch_ChainedPuzzleInstance_Setup
        {
            public static void Postfix(ChainedPuzzleInstance __instance, ChainedPuzzleDataBlock data)
            {
                // Every puzzle that has data is offered to CustomAlarmManager, but only those
                // whose persistentID has a custom entry get an alarm.
                if (__instance != null && data != null)
                {
                   CoreMain.Current.OnAddSpecialAlarm(__instance, data);
                }
            }
        }

        [HarmonyPatch(typeof(ChainedPuzzleInstance), nameof(ChainedPuzzleInstance.OnStateChange))]
        public class Patch_ChainedPuzzleInstance_OnStateChange
        {
            /// <summary>
            /// Forwarded for every instance; CustomAlarmManager ignores instances it did not
            /// register.
            /// </summary>
            public static void Postfix(ChainedPuzzleInstance __instance, pChainedPuzzleState oldState, pChainedPuzzleState newState, bool isRecall)
            {
                if (__instance != null)
                {
                    CoreMain.Current.OnSpecialAlarm_StateChanged(__instance, oldState, newState, isRecall);
                }
            }
        }


        #endregion

        #region ItemManagers
        [HarmonyPatch(typeof(Dam_EnemyDamageBase), "Setup")]
        public class Patch_Dam_EnemyDamageBase_Setup
        {
            /// <summary>
            /// Matched by enemy data name, and every damage limb of that enemy is set to the armor
            /// limb type.
            /// </summary>
            public static void Postfix(EnemyAgent owner, float startingHealthRel, float startingGlueRel)
            {
                if (owner.EnemyData.name == "Tank_Rampage")
                {
                    for (int i = 0; i < owner.Damage.DamageLimbs.Count; i++)
                    {
                        Dam_EnemyDamageLimb dam_EnemyDamageLimb = owner.Damage.DamageLimbs[i];
                        dam_EnemyDamageLimb.m_type = eLimbDamageType.Armor;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Static logger whose source is created when the class is first used. Each method writes only
    /// when the source exists and the flag for its level is on, and every flag starts as true.
    /// </summary>
    public static class ECPLogger
    {
        public static ManualLogSource LogSource = BepInEx.Logging.Logger.CreateLogSource("LCReactor");

        internal static bool EnableLogMessage = true;
        internal static bool EnableLogDebug = true;
        internal static bool EnableLogWarning = true;
        internal static bool EnableLogError = true;
        internal static bool EnableLogFatal = true;

        public static void LogMessage(object o)
        {
            if (LogSource != null)
            {
                if (EnableLogMessage)
                {
                    LogSource.LogMessage(o);
                }
            }
        }
        public static void LogDebug(object o)
        {
            if (LogSource != null)
            {
                if (EnableLogDebug)
                {
                    LogSource.LogDebug(o);
                }
            }
        }
        public static void LogWarning(object o)
        {
            if (LogSource != null)
            {
                if (EnableLogWarning)
                {
                    LogSource.LogWarning(o);
                }
            }
        }
        public static void LogError(object o)
        {
            if (LogSource != null)
            {
                if (EnableLogError)
                {
                    LogSource.LogError(o);
                }
            }
        }
        public static void LogFatal(object o)
        {
            if (LogSource != null)
            {
                if (EnableLogFatal)
                {
                    LogSource.LogFatal(o);
                }
            }
        }
    }
}
