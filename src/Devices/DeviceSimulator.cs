/*
 * Device without hardware that, while started, produces a frame of random readings every 50 ms.
 * The timer raises Elapsed on a thread-pool thread, so subscribers receive frames off the UI
 * thread.
 */
using ForcePlatform.Models;
using System;

namespace ForcePlatform.Devices
{
    #nullable disable
    public class DeviceSimulator : PlataformDevice
    {
        System.Timers.Timer timer = new System.Timers.Timer(50.0);

        public DeviceSimulator()
        {
            Name = "Simulator";   
            DeviceType = DeviceFactory.DEVICE_TYPES.Simulator;
            timer.Elapsed += OnTimerElapsed;
        }

        public override bool Start()
        {
            timer.Start();
            return true;
        }

        public override bool Stop()
        {
            timer.Stop();
            return true;
        }

        void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Sized from the base class's Rows and Columns; each cell gets an independent value
            // from 0 to 1023, because Next excludes its upper bound.
            ushort[,] values = new ushort[Rows, Columns];
            Random r = new Random();
            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                {                    
                    values[i, j] = (ushort)r.Next(0, 1024);
                }
            }
            OnNewFrameEvent(new FrameModel { Data = values });                        
        }

    }
    #nullable restore
}
