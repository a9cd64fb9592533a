/*
 * Runs the device chosen in the settings and relays each of its frames through NewFrameEvent.
 * The device is built by DeviceFactory, so FootX stays behind the licence check.
 */
using ForcePlatform.Devices;
using ForcePlatform.Models;
using System;

namespace ForcePlatform.Managers
{
#nullable disable
    public class DataManager
    {
        public event OnNewFrame NewFrameEvent;

        /// <summary>
        /// Why the last Start failed, for the view to show.
        /// </summary>
        public string LastError { get; private set; } = "";

        /// <summary>
        /// The device built by the last Start.
        /// </summary>
        public PlataformDevice Device { get; private set; }

        /// <summary>
        /// Builds the device from the DeviceType and Port settings (the simulator when the type is
        /// empty or unknown) and starts it. An exception from opening its port goes up to the
        /// caller.
        /// </summary>
        public bool Start()
        {
            if (!Enum.TryParse(SettingsManager.DeviceType, out DeviceFactory.DEVICE_TYPES type))
                type = DeviceFactory.DEVICE_TYPES.Simulator;

            Device = DeviceFactory.CreatePlatformDevice(type, SettingsManager.Port);
            Device.NewFrameEvent += OnDeviceFrame;
            if (!Device.Start())
            {
                Device.NewFrameEvent -= OnDeviceFrame;
                LastError = "No se pudo iniciar el dispositivo " + Device.Name;
                return false;
            }
            LastError = "";
            return true;
        }

        public void Stop()
        {
            if (Device != null)
            {
                Device.Stop();
                Device.NewFrameEvent -= OnDeviceFrame;
            }
        }

        private void OnDeviceFrame(FrameModel frame)
        {
            NewFrameEvent?.Invoke(frame);
        }
    }
#nullable restore
}
