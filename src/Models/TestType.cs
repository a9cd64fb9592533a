/*
 * Test kinds for a study; StudyModel.Renew resets a study to Static.
 */
namespace ForcePlatform.Models
{
    public enum TestType
    {
        Static,
        Dynamic,
        Gesture
    }
}
