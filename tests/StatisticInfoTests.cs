/*
 * Counts two calls for an agent through StatisticInfo and reads them back, checking that the read
 * depends on the base licence mode. The base mode is saved first and restored in finally, because
 * LicenseInfo is static and other tests read it too.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace PriviTro.Tests
{
    public class StatisticInfoTests
    {
        // The engine counts each call of an agent; the statistics pages read the counts back.
        [Fact]
        public void CountedCallsOfAnAgentAreReadBackWithALicence()
        {
            var Mode = LicenseInfo.BaseMode;
            try
            {
                StatisticInfo.SetStatisticalValue(StatisticType.Agent, "Statistics Agent", "CountCalls", StatisticAction.Increment);
                StatisticInfo.SetStatisticalValue(StatisticType.Agent, "Statistics Agent", "CountCalls", StatisticAction.Increment);

                // With an Invalid base mode the query returns an empty table, even though counts
                // were stored.
                LicenseInfo.BaseMode = LicenseType.Invalid;
                Assert.Equal(0, StatisticInfo.GetStatisticEntries("Statistics Agent", StatisticType.Agent).Rows.Count);

                LicenseInfo.BaseMode = LicenseType.Professional;
                var Rows = StatisticInfo.GetStatisticEntries("Statistics Agent", StatisticType.Agent).Rows.Cast<DataRow>().ToList();
                Assert.NotEmpty(Rows);
                // Each returned row is expected to hold 2, from the two increments above.
                Assert.All(Rows, Row => Assert.Equal(2, (int)Row["CountCalls"]));
            }
            finally
            {
                LicenseInfo.BaseMode = Mode;
            }
        }
    }
}
