using System;
using PlugInInterface.Definitions;
using Xunit;

namespace PriviTro.Tests
{
    public class NumberInfoTests
    {
        private static readonly PlugInEntry AddOn = new PlugInEntry { Identifier = Guid.NewGuid(), NumberPrefix = "9" };

        // The number maps are keyed by GetNumber, so a formatted number finds the stored one.
        [Fact]
        public void GetNumberDropsFormattingAndTheCallRoutingMarker()
        {
            Assert.Equal("+495551234", NumberInfo.GetNumber("+49 (555) 12-34", null, false));
            Assert.Equal("201", NumberInfo.GetNumber("201 (call routing)", null, false));
            Assert.Equal("201", NumberInfo.GetNumber("201", PlugInEntry.Default, false));
        }

        // A name looked up as a number (GetUsers with FilterType.Number) must not become an empty key.
        [Fact]
        public void GetNumberKeepsAValueWithoutDigits()
        {
            Assert.Equal("Sales", NumberInfo.GetNumber("Sales", null, false));
            Assert.Equal(string.Empty, NumberInfo.GetNumber(null, null, false));
        }

        // TryGetUserNameFromUserNumber tries each PBX add-on: the dialled "9201" meets the add-on user's "201".
        [Fact]
        public void GetNumberOfAnAddOnIsTheNumberWithoutItsPrefix()
        {
            Assert.Equal("201", NumberInfo.GetNumber("9201", AddOn, false));
            Assert.Equal(NumberInfo.GetNumber("9201", AddOn, false), NumberInfo.GetNumber("201", AddOn, false));
            Assert.Equal("9201", NumberInfo.GetNumber("201", AddOn, true));
            Assert.Equal("9201", NumberInfo.GetNumber("9201", null, true));
        }

        [Fact]
        public void GetBaseNumberStripsOnlyTheAddOnsLeadingPrefix()
        {
            Assert.Equal("201", NumberInfo.GetBaseNumber("9201", AddOn));
            Assert.Equal("8201", NumberInfo.GetBaseNumber("8201", AddOn));
            Assert.Equal("9", NumberInfo.GetBaseNumber("9", AddOn));
            Assert.Equal("9201", NumberInfo.GetBaseNumber("9201", PlugInEntry.Default));
            Assert.Equal("9201", NumberInfo.GetBaseNumber("9201", null));
            Assert.Equal(string.Empty, NumberInfo.GetBaseNumber(null, AddOn));
        }
    }
}
