/*
 * Checks the sentinel plug-in entries: Zero is null, and Default is the own PBX, recognised by its
 * empty identifier. IsNullOrDefault accepts both.
 */
using System;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using Xunit;

namespace PriviTro.Tests
{
    public class PlugInEntryTests
    {
        // PlugInInfo.GetAll*PlugIns(null) compares with Zero to mean "every plug-in".
        [Fact]
        public void ZeroIsNoEntryAndCountsAsNullOrDefault()
        {
            Assert.Null(PlugInEntry.Zero);
            Assert.True(PlugInEntry.IsNullOrDefault(PlugInEntry.Zero));
            // Null counts for IsNullOrDefault but not for IsDefault.
            Assert.False(PlugInEntry.IsDefault(PlugInEntry.Zero));
        }

        // Users and groups of the own PBX carry Guid.Empty as VirtualIdentifier and the bare name.
        [Fact]
        public void DefaultIsTheOwnPbxAndIsKnownByItsIdentifier()
        {
            Assert.Equal(Guid.Empty, PlugInEntry.Default.Identifier);
            Assert.Equal(PlugInType.Pbx, PlugInEntry.Default.Type);
            Assert.True(PlugInEntry.IsDefault(PlugInEntry.Default));
            Assert.True(PlugInEntry.IsNullOrDefault(PlugInEntry.Default));
            // IsDefault compares by identifier, so any entry carrying Guid.Empty counts as the
            // default.
            Assert.True(PlugInEntry.IsDefault(new PlugInEntry { Identifier = PlugInEntry.Default.Identifier }));
        }

        [Fact]
        public void AnEntryWithItsOwnIdentifierIsNeitherNullNorDefault()
        {
            var PlugIn = new PlugInEntry { Identifier = Guid.NewGuid(), Type = PlugInType.Pbx };

            Assert.False(PlugInEntry.IsDefault(PlugIn));
            Assert.False(PlugInEntry.IsNullOrDefault(PlugIn));
        }
    }
}
