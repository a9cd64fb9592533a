/*
 * Plain serializable patient record; a new instance has an empty Guid for ID, blank names, no
 * birth date, Gender "unknown" and a null SkillfulFoot.
 */
using System;

namespace ForcePlatform.Models
{
#nullable disable
    [Serializable]
    public class PatientModel
    {
        public Guid ID { get; set; } = Guid.Empty;
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public DateTime? BirthDate { get; set; } = null;
        public string Gender { get; set; } = "unknown";
        public string SkillfulFoot { get; set; } = null;
    }
#nullable restore

}
