/*
 * Delayed-action scheduler. CallBackManager stores entries whose due time is Clock.Time plus a
 * delay. CallBackHandler's per-frame Update walks the shared list on CoreMain and fires the
 * entries whose time has passed. An entry never fires on the frame it is first seen, because that
 * pass only marks it as started. Destroying the handler clears all pending entries.
 */
using GameData;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EastColonyProtocols.UpdateHandler
{
    public class CallBackManager
    {
        public List<CallBackData> Callbacks { get; set; }
        public CallBackManager()
        {
            Callbacks = new List<CallBackData>();
        }
        public CallBackData AddCallBack(Action callback, float ExecutionTimer)
        {
            var callBackData = new CallBackData();
            // The due time is absolute. With Clock.Time at 12.0 and a delay of 3, the entry fires
            // on the first started update after 15.0.
            callBackData.ExecuteTimer = Clock.Time + ExecutionTimer;
            callBackData.Callback = callback;
            callBackData.Manager = this;
            Callbacks.Add(callBackData);
            return callBackData;
        }
    }

    public class CallBackHandler : MonoBehaviour
    {
        public CallBackHandler(IntPtr ptr) : base(ptr)
        {
        }

        public void Update()
        {
            if (EastColony.CoreMain.CallBackManager != null && EastColony.CoreMain.CallBackManager.Callbacks.Count > 0)
            {
                var CallBacks = EastColony.CoreMain.CallBackManager.Callbacks;
                // Walking the list backward keeps the indices valid when OnExecute removes the
                // current entry from this same list.
                for (int i = CallBacks.Count - 1; i >= 0; i--)
                {
                    var callback = CallBacks[i];
                    if (!callback.Started)
                    {
                        callback.Started = true;
                        // The first sighting only marks the entry, so even a zero delay waits at
                        // least one more frame.
                        continue;
                    }
                    else if (callback.ExecuteTimer < Clock.Time)
                        callback.OnExecute();
                }
            }
        }

        public void OnDestroy()
        {
            EastColony.CoreMain.CallBackManager.Callbacks.Clear();
        }
    }
}
