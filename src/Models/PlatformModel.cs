/*
 * Holds a study's recorded frames and its grid size, 96 by 96 unless set.
 */
using System.Collections.Generic;

namespace ForcePlatform.Models
{
    public class PlatformModel
    {
        public ushort Rows { get; set; } = 96;
        public ushort Columns { get; set; } = 96;
        public string DeviceName { get; set; } = "";
        public List<FrameModel> Frames { get; set; } = new List<FrameModel>();
    }
}
