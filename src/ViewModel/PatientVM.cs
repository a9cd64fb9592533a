/*
 * Binding surface for the patient form that holds no state of its own. Each property reads and
 * writes straight through to App.TestManager.Test, so the values always reflect the current test
 * and edits land in it immediately. Identity fields go to Test.Patient, while body measurements,
 * per-foot data and notes go to Test.PatientInformation. Age is derived from BirthDate rather than
 * stored.
 */
using ForcePlatform.Managers;
using ForcePlatform.Models;
using ForcePlatform.Utilities;
using ForcePlatform.Utils;
using System;

namespace ForcePlatform.ViewModel
{
    public class PatientVM : ViewModelBase
    {
        public PatientVM() 
        { 
        }

        /// <summary>
        /// Every getter dereferences App.TestManager.Test and its Patient, so both must exist
        /// before the form binds.
        /// </summary>
        public string FirstName {
            get => App.TestManager.Test.Patient.FirstName;
            set
            {
                App.TestManager.Test.Patient.FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }
        public string LastName
        {
            get => App.TestManager.Test.Patient.LastName;
            set
            {
                App.TestManager.Test.Patient.LastName = value;
                OnPropertyChanged("LastName");
            }
        }
        public string Gender
        {
            get => App.TestManager.Test.Patient.Gender;
            set
            {
                App.TestManager.Test.Patient.Gender = value;
                OnPropertyChanged("Gender");
            }
        }

        /// <summary>
        /// Changing the birth date also notifies Age, because Age is computed from it.
        /// </summary>
        public DateTime? BirthDate
        {
            get => App.TestManager.Test.Patient.BirthDate;
            set
            {
                App.TestManager.Test.Patient.BirthDate = value;
                OnPropertyChanged("BirthDate");
                OnPropertyChanged("Age");
            }
        }

        /// <summary>
        /// Shows "-" when no birth date is set, otherwise the age from DateUtils.GetAge up to the
        /// current moment, as text. It is read-only and refreshes only through the BirthDate
        /// setter's notification.
        /// </summary>
        public string Age
        {
            get => !App.TestManager.Test.Patient.BirthDate.HasValue ? "-" : DateUtils.GetAge((DateTime)App.TestManager.Test.Patient.BirthDate, DateTime.Now).ToString();
        }


        public string SkillfulFoot
        {
            get => App.TestManager.Test.Patient.SkillfulFoot;
            set
            {
                App.TestManager.Test.Patient.SkillfulFoot = value;
                OnPropertyChanged("SkillfulFoot");
            }
        }

        /// <summary>
        /// Measurements are kept on PatientInformation as decimals, separate from the identity data
        /// on Patient.
        /// </summary>
        public decimal Weight
        {
            get => App.TestManager.Test.PatientInformation.Weight;
            set {
                App.TestManager.Test.PatientInformation.Weight = value;
                OnPropertyChanged("Weight");
            }
        }
        public decimal Height
        {
            get => App.TestManager.Test.PatientInformation.Height;
            set
            {
                App.TestManager.Test.PatientInformation.Height = value;
                OnPropertyChanged("Height");
            }
        }
        public decimal ShoeSize
        {
            get => App.TestManager.Test.PatientInformation.ShoeSize;
            set
            {
                App.TestManager.Test.PatientInformation.ShoeSize = value;
                OnPropertyChanged("ShoeSize");
            }
        }
        /// <summary>
        /// Left foot fields map onto PatientInformation.LeftFoot, so that object must exist when
        /// these properties are read or written.
        /// </summary>
        public decimal LeftFootLenght {
            get => App.TestManager.Test.PatientInformation.LeftFoot.Lenght;
            set
            {
                App.TestManager.Test.PatientInformation.LeftFoot.Lenght = value;
                OnPropertyChanged("LeftFootLenght");
            }
        }
        public decimal LeftFootWidth
        {
            get => App.TestManager.Test.PatientInformation.LeftFoot.Width;
            set
            {
                App.TestManager.Test.PatientInformation.LeftFoot.Width = value;
                OnPropertyChanged("LeftFootWidth");
            }
        }
        public string LeftFootMorphology
        {
            get => App.TestManager.Test.PatientInformation.LeftFoot.Morphology;
            set
            {
                App.TestManager.Test.PatientInformation.LeftFoot.Morphology = value;
                OnPropertyChanged("LeftFootMorphology");
            }
        }

        /// <summary>
        /// Right foot counterparts, backed by PatientInformation.RightFoot.
        /// </summary>
        public decimal RightFootLenght
        {
            get => App.TestManager.Test.PatientInformation.RightFoot.Lenght;
            set
            {
                App.TestManager.Test.PatientInformation.RightFoot.Lenght = value;
                OnPropertyChanged("RightFootLenght");
            }
        }
        public decimal RightFootWidth
        {
            get => App.TestManager.Test.PatientInformation.RightFoot.Width;
            set
            {
                App.TestManager.Test.PatientInformation.RightFoot.Width = value;
                OnPropertyChanged("RightFootWidth");
            }
        }
        public string RightFootMorphology
        {
            get => App.TestManager.Test.PatientInformation.RightFoot.Morphology;
            set
            {
                App.TestManager.Test.PatientInformation.RightFoot.Morphology = value;
                OnPropertyChanged("RightFootMorphology");
            }
        }
        /// <summary>
        /// Free-text notes are stored on PatientInformation along with the measurements.
        /// </summary>
        public string Notes
        {
            get => App.TestManager.Test.PatientInformation.Notes;
            set
            {
                App.TestManager.Test.PatientInformation.Notes = value;
                OnPropertyChanged("Notes");
            }
        }

    }


}
