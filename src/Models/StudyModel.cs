/*
 * Describes one recorded study: its identity, timing, test type, tags, the patient with extra
 * patient information, and the platform that holds the frames. Replacing Patient raises
 * OnPatientChange. Replacing PatientInformation or Type raises OnPatientInfoChange. Changes made
 * inside the existing patient objects raise nothing. Renew gives the same object a fresh identity
 * and start time and keeps the patient and the platform.
 */
using ScottPlot.Plottables;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ForcePlatform.Models
{
    #nullable disable
    /// <summary>
    /// Labels for the test kinds, listed in the same order as the TestType members Static, Dynamic
    /// and Gesture.
    /// </summary>
    public  static class TestStrings
    {
        public static readonly string[] TestType = new string[] { "Estática", "Dinámica", "Gesto" };
    }

    [Serializable]
    public class StudyModel
    {
        public event EventHandler OnPatientChange;
        public event EventHandler OnPatientInfoChange;

        /// <summary>
        /// Left out of the JSON, so a study read back from JSON has a null FilePath until it is
        /// assigned.
        /// </summary>
        [JsonIgnore]
        public string FilePath { get; set; }
        public Guid ID { get; set; } = Guid.NewGuid();
        public string ProtocolID { get; set; } = "";
        public DateTime StartTime { get; set; }
        public string SoftwareVersion { get; set; } = "";
        public float Duration { get; set; }        
        public string Location { get; set; } = "";

        PatientInformationModel _patientInfo = new PatientInformationModel();
        public PatientInformationModel PatientInformation
        {
            get
            {
                return _patientInfo;
            }
            set
            {
                _patientInfo = value;
                OnPatientInfoChange?.Invoke(this, EventArgs.Empty);
            }
        }

        PatientModel _patient = new PatientModel();
        public PatientModel Patient
        {
            get
            {
                return _patient;
            }
            set
            {
                _patient = value;
                OnPatientChange?.Invoke(this, EventArgs.Empty);
            }
        }

        private TestType _type;
        public TestType Type { 
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                OnPatientInfoChange?.Invoke(this, EventArgs.Empty);
            }
        }
        public List<string> Tags { get; set; } = new List<string>();
        public PlatformModel Platform { get; set; } = new PlatformModel();       

        /// <summary>
        /// Gives a new ID and start time, zeroes Duration, clears Tags and sets Type to Static,
        /// which raises OnPatientInfoChange; the patient data and the recorded frames are kept.
        /// </summary>
        public void Renew()
        {            
            ID = Guid.NewGuid();
            StartTime = DateTime.Now;            
            Duration = 0;            
            Type = Models.TestType.Static;
            Tags.Clear();
        }

        
    }
    #nullable restore


}
