/*
 * Links chained puzzles to custom alarm objects. Setup loads the alarm JSON into a lookup keyed by
 * the data block's persistent ID. Each puzzle setup whose ID is in that lookup gets an alarm
 * object, which is set up on the instance and stored under the instance's Unity ID. Later state
 * changes for that instance are forwarded to the stored alarm.
 */
using ChainedPuzzles;
using EastColonyProtocols.ALARM_TYPES;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.Utils;
using GameData;
using System.Collections.Generic;
using UnityEngine;

namespace EastColonyProtocols.Managers
{
    public class CustomAlarmManager
    {
        public CustomAlarmDataTypes CustomAlarmTypes;

        private Dictionary<uint, CustomAlarmData> m_alarmDataByID;

        public void Setup()
        {
            this.m_alarmDataByID = new Dictionary<uint, CustomAlarmData>();

            // If the data cannot be loaded, the lookup stays empty and no puzzle gets a custom
            // alarm. Two entries with the same ConnectedToPuzzleType make Dictionary.Add throw.
            if (JSONUtils.TryGetData<CustomAlarmDataTypes>(nameof(CustomAlarmDataTypes), out CustomAlarmTypes))
            {
                foreach (CustomAlarmData customAlarmData in CustomAlarmTypes.Data)
                {
                    m_alarmDataByID.Add(customAlarmData.ConnectedToPuzzleType, customAlarmData);
                }
            }
        }

        public void OnAddSpecialAlarm(ChainedPuzzleInstance instance, ChainedPuzzleDataBlock data)
        {
            int id = instance.GetInstanceID();

            // Only persistentIDs listed in the JSON get an alarm, and any AlarmType value the
            // switch does not list also falls back to the custom alarm with its data attached.
            if (m_alarmDataByID.TryGetValue(data.persistentID, out var customData))
            {
                // The entry's AlarmType names the kind; without one it is the custom alarm.
                EastColony_Alarm_Base alarm = customData.AlarmType switch
                {
                    Alarm_Type.Shadow => new EastColony_Alarm_Shadow(),
                    Alarm_Type.Shadow_P1 => new EastColony_Alarm_Shadow_P1(),
                    Alarm_Type.Shadow_P2 => new EastColony_Alarm_Shadow_P2(),
                    Alarm_Type.PushOn => new EastColony_Alarm_PushOn(),
                    Alarm_Type.Survival_Rounds_1 => new EastColony_Alarm_Survival_Rounds_1(),
                    _ => new EastColony_Alarm_Custom { CustomAlarmData = customData },
                };

                alarm.OnPuzzleSetup(instance, data);

                // Add throws if an alarm is already stored for this instance ID.
                CustomAlarms.Add(id, alarm);
            }
        }

        public void OnSpecialAlarm_StateChanged(ChainedPuzzleInstance instance, pChainedPuzzleState oldState, pChainedPuzzleState newState, bool isRecall)
        {
            int id = instance.GetInstanceID();

            if (CustomAlarms.ContainsKey(id))
            {
                CustomAlarms[id].Actions_OnStateChanged(oldState, newState, isRecall);
            }
        }

        /// <summary>
        /// Filled by OnAddSpecialAlarm and read by OnSpecialAlarm_StateChanged.
        /// </summary>
        private Dictionary<int, EastColony_Alarm_Base> CustomAlarms = new Dictionary<int, EastColony_Alarm_Base>();
    }
}
