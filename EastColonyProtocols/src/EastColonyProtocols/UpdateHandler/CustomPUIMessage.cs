/*
 * Each frame, pushes the message, style and priority to the interaction layer while Enabled is
 * set. On the first frame after Enabled turns off with KeepUpdating set, it hides the message once
 * and then stops touching the layer.
 */
using EastColonyProtocols.CustomData;
using System;
using UnityEngine;

namespace EastColonyProtocols.UpdateHandler
{
    public class CustomPUIMessage : MonoBehaviour
    {
        public CustomPUIMessage(IntPtr ptr) : base(ptr)
        {
        }
        public string Message;
        public bool Enabled;
        public bool KeepUpdating;
        public ePUIMessageStyle GUIStyle = ePUIMessageStyle.Default;
        public int Priority = -1;
        public void Update()
        {
            // This condition reduces to Enabled or KeepUpdating.
            if (Enabled || (!Enabled && KeepUpdating))
            {
                if (Enabled)
                    GuiManager.InteractionLayer.SetMessage(Message, GUIStyle, Priority);
                
                GuiManager.InteractionLayer.MessageVisible = Enabled;
                // Copying Enabled here means one disabled frame hides the message and clears
                // KeepUpdating, so later frames skip the block.
                KeepUpdating = Enabled;
            }
        }
    }
}
