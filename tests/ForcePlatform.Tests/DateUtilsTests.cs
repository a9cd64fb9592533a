/*
 * Checks that DateUtils.GetAge adds the new year only once the birthday itself is reached.
 */
using ForcePlatform.Utils;

namespace ForcePlatform.Tests;

public class DateUtilsTests
{
    [Fact]
    public void AgeCountsAYearOnTheBirthdayItself()
    {
        DateTime birth = new DateTime(2000, 6, 15);

        // For a 2000-06-15 birth, one minute before midnight on the eve gives 25, and one minute
        // after gives 26.
        Assert.Equal(25, DateUtils.GetAge(birth, new DateTime(2026, 6, 14, 23, 59, 0)));
        Assert.Equal(26, DateUtils.GetAge(birth, new DateTime(2026, 6, 15, 0, 1, 0)));
    }
}
