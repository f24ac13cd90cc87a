/*
 * One scheduled callback, holding its absolute due time, its action and its owning manager. The
 * handler sets Started on the first pass it sees the entry. Execution runs the action and then
 * removes the entry from the manager's list.
 */
using EastColonyProtocols.CustomData;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EastColonyProtocols.UpdateHandler
{
    public class CallBackData
    {
        public float ExecuteTimer { get; set; }
        public Action Callback { get; set; }
        public CallBackManager Manager { get; set; }
        public bool Started { get; set; }
        public void OnExecute()
        {
            if (Callback != null)
                Callback();
            // Removal runs even when Callback is null, so an empty entry is still cleared once it
            // is due.
            OnRemoveCallBack();
        }
        public void OnRemoveCallBack()
        {
            // Manager must be set before this runs. AddCallBack sets it.
            Manager.Callbacks.Remove(this);
        }
    }
}
