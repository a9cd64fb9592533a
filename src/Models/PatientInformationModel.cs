/*
 * Measurements and notes taken for a patient in one study: weight, height, shoe size, the size and
 * morphology of each foot, and free notes. Both feet always exist, so their values can be edited
 * directly.
 */
using System;

namespace ForcePlatform.Models
{
#nullable disable
    [Serializable]
    public class PatientInformationModel
    {
        public decimal Weight { get; set; } = 0;
        public decimal Height { get; set; } = 0;
        public decimal ShoeSize { get; set; } = 0;
        public FootInformationModel LeftFoot { get; set; } = new FootInformationModel();
        public FootInformationModel RightFoot { get; set; } = new FootInformationModel();
        public string Notes { get; set; } = "";
    }

    [Serializable]
    public class FootInformationModel
    {
        public decimal Lenght { get; set; } = 0;
        public decimal Width { get; set; } = 0;
        public string Morphology { get; set; } = "";
    }
#nullable restore
}
