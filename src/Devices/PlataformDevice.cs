/*
 * Common base for frame sources: subclasses implement Start and Stop and publish each decoded
 * FrameModel through NewFrameEvent; only subclasses set IsRecording, DeviceType and Name.
 */
using ForcePlatform.Models;
using System;

namespace ForcePlatform.Devices
{
    #nullable disable
    public delegate void OnNewFrame(FrameModel frame);
    public abstract class PlataformDevice
    {
        public abstract bool Start();
        public abstract bool Stop();
                       
        public event OnNewFrame NewFrameEvent;
        public bool IsRecording { get; protected set; } = false;

        public DeviceFactory.DEVICE_TYPES DeviceType {  get; protected set; }

        /// <summary>
        /// An event can only be raised inside its declaring class, so subclasses go through this
        /// method; with no subscribers nothing happens.
        /// </summary>
        protected void OnNewFrameEvent(FrameModel frame)
        {
            NewFrameEvent?.Invoke(frame);
        }

        public string Name { get; protected set; } = "";
        public UInt16 Rows { get; protected set; } = 96;
        public UInt16 Columns { get; protected set; } = 96;
    }
    #nullable restore

}
