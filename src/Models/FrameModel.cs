/*
 * One pressure frame: the grid of readings, row by row, and the moment it was taken. TimeStamp
 * defaults to the moment the frame is built, for devices that set only Data.
 */
using System;

namespace ForcePlatform.Models
{
#nullable disable
    [Serializable]
    public class FrameModel
    {
        public ushort[,] Data { get; set; }
        public DateTime TimeStamp { get; set; } = DateTime.Now;
    }
#nullable restore
}
