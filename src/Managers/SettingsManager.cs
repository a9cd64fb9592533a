/*
 * Static front over the application's persisted user settings. Every setter writes its value and
 * saves at once, so each assignment is a separate save. The two folder getters fill in and save a
 * default the first time they find their setting empty. The three option lists are stored as one
 * comma-joined string and split back into arrays on every read.
 */
using System;
using System.Linq;

namespace ForcePlatform.Managers
{
#nullable disable
    class SettingsManager
    {
        public static string DeviceType
        {
            get
            {
                return Properties.Settings.Default.DeviceType;
            }
            set
            {
                Properties.Settings.Default.DeviceType = value;
                Properties.Settings.Default.Save();
            }
        }

        public static string Port
        {
            get
            {
                return Properties.Settings.Default.Port;
            }
            set
            {
                Properties.Settings.Default.Port = value;
                Properties.Settings.Default.Save();
            }
        }

        public static string StudiesFolder
        {
            get
            {
                // An empty or null setting is replaced by a Studies folder one level above the
                // application's base directory. GetFullPath resolves the .. segment, and the
                // result is saved so later reads take the stored path. The folder itself is not
                // created here.
                string folder = Properties.Settings.Default.StudiesFolder;

                // si viene vacío creamos uno por defecto
                if (string.IsNullOrEmpty(folder))
                {
                    folder = System.IO.Path.Combine(
                        AppDomain.CurrentDomain.BaseDirectory,"..","Studies"
                    );
                    folder = System.IO.Path.GetFullPath(folder);
                    // guarda en settings
                    Properties.Settings.Default.StudiesFolder = folder;
                    // Because the absolute path is stored, later reads keep returning it even if
                    // the base directory changes.
                    Properties.Settings.Default.Save();
                }

                return folder;
            }

            set
            {
                Properties.Settings.Default.StudiesFolder = value;
                Properties.Settings.Default.Save();
            }
        }


        public static string AlgorithmsFolder
        {
            get
            {
                // Same default rule as StudiesFolder, using an Algorithms folder one level above
                // the base directory.
                string folder = Properties.Settings.Default.AlgorithmsFolder;

                // si viene vacío creamos uno por defecto
                if (string.IsNullOrEmpty(folder))
                {
                    folder = System.IO.Path.Combine(
                        AppDomain.CurrentDomain.BaseDirectory, "..", "Algorithms"
                    );
                    folder = System.IO.Path.GetFullPath(folder);
                    // guarda en settings
                    Properties.Settings.Default.AlgorithmsFolder = folder;
                    Properties.Settings.Default.Save();
                }

                return folder;
            }

            set
            {
                Properties.Settings.Default.AlgorithmsFolder = value;
                Properties.Settings.Default.Save();
            }
        }


        public static string [] OptionsStatic
        {                        
            get
            {
                // Split reverses the setter's join, so an option that contains a comma comes back
                // as two entries, and an empty stored string yields one empty entry rather than an
                // empty array.
                return Properties.Settings.Default.OptionsStatic.Split(',');
            }
            set
            {
                Properties.Settings.Default.OptionsStatic = string.Join(",",value);
                Properties.Settings.Default.Save();
            }            
        }

        public static string[] OptionsDynamic
        {
            get
            {
                return Properties.Settings.Default.OptionsDynamic.Split(',');
            }
            set
            {
                Properties.Settings.Default.OptionsDynamic = string.Join(",", value);
                Properties.Settings.Default.Save();
            }
        }


        public static string[] OptionsGesture
        {
            get
            {
                return Properties.Settings.Default.OptionsGesture.Split(',');
            }
            set
            {
                Properties.Settings.Default.OptionsGesture = string.Join(",", value);
                Properties.Settings.Default.Save();
            }
        }



        /// <summary>
        /// Read by DeviceFactory to decide whether the FootX device may be built.
        /// </summary>
        public static string LicenseUsername
        {
            get
            {
                return Properties.Settings.Default.LicenseUsername;
            }
            set
            {
                Properties.Settings.Default.LicenseUsername = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// The licence text that the licence server issued, stored by License.SaveLicense.
        /// </summary>
        public static string License
        {
            get
            {
                return Properties.Settings.Default.License;
            }
            set
            {
                Properties.Settings.Default.License = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Address that License.RequestLicenseAsync posts the user name to.
        /// </summary>
        public static string LicenseServer
        {
            get
            {
                return Properties.Settings.Default.LicenseServer;
            }
            set
            {
                Properties.Settings.Default.LicenseServer = value;
                Properties.Settings.Default.Save();
            }
        }

    }

#nullable restore


}
