/*
 * Chooses and builds the device behind the PlataformDevice base. FootX is built only when the
 * stored license user passes License.IsLicenseValid. Otherwise, and for Simulator or any other
 * value, a simulator is returned, so callers always get a device.
 */
using ForcePlatform.Managers;
using ForcePlatform.Utils;

namespace ForcePlatform.Devices
{
    public class DeviceFactory
    {
        public enum DEVICE_TYPES
        {
            Simulator,
            FootX
        }

        public static PlataformDevice CreatePlatformDevice(DEVICE_TYPES type, string port = null)
        {
            PlataformDevice device = null;

            switch (type)
            {
                case DEVICE_TYPES.FootX:
                    // A failed license check is silent; callers can tell from the returned
                    // device's DeviceType.
                    if (License.IsLicenseValid(SettingsManager.LicenseUsername))
                    {
                        device = new DeviceFootX(port);
                    }
                    else
                    {
                        device = new DeviceSimulator();
                    }
                    break;
                case DEVICE_TYPES.Simulator:
                default:
                    device = new DeviceSimulator();
                    break;
            }

           return device;
        }


    }
}
