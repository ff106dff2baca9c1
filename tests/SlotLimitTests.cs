/*
 * Tests the slot-limit methods of IGSDMLUpgradeHelper on the proxies around GSDML items. Dap
 * builds an access point with the given AllowedInSlots and FixedInSlots and two useable modules:
 * DI8 limited to "1..3 7" and DO8 with no list. Module builds a module with Sub1 limited to "1 3"
 * and Sub2 with no list.
 */
using System;
using Xunit;
using ZENBELIO.PROFINET.GSDML.ProxyObjects;
using ZENBELIO.PROFINET.GSDML.V2_2;

namespace GSDMLUpgrader.Tests
{
    /// <summary>
    /// The slot-limit helper, with the proxies the host makes around its GSDML items.
    /// </summary>
    public class SlotLimitTests
    {
        private readonly IGSDMLUpgradeHelper m_helper = new GSDMLUpgraderClass();

        private static DeviceAccessPointProxy Dap(string allowedInSlots, string fixedInSlots)
        {
            DeviceAccessPointItemT item = new DeviceAccessPointItemT();
            item.AllowedInSlots = allowedInSlots;
            item.FixedInSlots = fixedInSlots;
            item.UseableModules = new[]
            {
                new UseableModulesTModuleItemRef { ModuleItemTarget = "DI8", AllowedInSlots = "1..3 7" },
                new UseableModulesTModuleItemRef { ModuleItemTarget = "DO8" }
            };
            return new DeviceAccessPointProxy(item);
        }

        private static ModuleProxy Module()
        {
            ModuleItemT item = new ModuleItemT();
            item.UseableSubmodules = new[]
            {
                new UseableSubmodulesTSubmoduleItemRef { SubmoduleItemTarget = "Sub1", AllowedInSubslots = "1 3" },
                new UseableSubmodulesTSubmoduleItemRef { SubmoduleItemTarget = "Sub2" }
            };
            return new ModuleProxy(item);
        }

        [Fact]
        public void IsDAPInLimit_UsesAllowedSlotsBeforeFixedSlots()
        {
            // Slot 1 lies in "0..1"; slot 2 is only in the fixed list, so the allowed list takes
            // precedence and the result is false.
            Assert.True(m_helper.IsDAPInLimit(Dap("0..1", "2"), 1));
            Assert.False(m_helper.IsDAPInLimit(Dap("0..1", "2"), 2));
            // With no allowed list, the fixed list "2" decides; with neither list, even slot 0 is
            // out of limit.
            Assert.True(m_helper.IsDAPInLimit(Dap(null, "2"), 2));
            Assert.False(m_helper.IsDAPInLimit(Dap(null, null), 0));
        }

        [Fact]
        public void ModuleLimits_FollowTheModulesAllowedSlots_AndAModuleWithoutAListGoesAnywhere()
        {
            int[] slots;
            m_helper.GetModuleAllowedSlots(Dap(null, "0"), "DI8", out slots);
            // The range "1..3" expands to 1, 2 and 3, followed by 7, so slot 5 is out of limit.
            Assert.Equal(new[] { 1, 2, 3, 7 }, slots);
            Assert.False(m_helper.IsModuleInLimit(Dap(null, "0"), "DI8", 5));

            m_helper.GetModuleAllowedSlots(Dap(null, "0"), "DO8", out slots);
            // A module without a list gives an empty array, and any slot is within its limit.
            Assert.Empty(slots);
            Assert.True(m_helper.IsModuleInLimit(Dap(null, "0"), "DO8", 5));
        }

        [Fact]
        public void SubmoduleLimits_FollowTheListedSubslots_AndAnUnlistedSubmoduleIsOutOfLimit()
        {
            int[] subslots;
            m_helper.GetSubmoduleAllowedSubslots(Module(), "Sub1", out subslots);
            Assert.Equal(new[] { 1, 3 }, subslots);
            Assert.False(m_helper.IsSubmoduleInLimit(Module(), "Sub1", 2));

            m_helper.GetSubmoduleAllowedSubslots(Module(), "Sub2", out subslots);
            Assert.Empty(subslots);
            Assert.True(m_helper.IsSubmoduleInLimit(Module(), "Sub2", 9));

            // An unlisted submodule gives null rather than an empty array, and unlike Sub2 it is
            // out of limit in every subslot.
            m_helper.GetSubmoduleAllowedSubslots(Module(), "Sub3", out subslots);
            Assert.Null(subslots);
            Assert.False(m_helper.IsSubmoduleInLimit(Module(), "Sub3", 1));
        }
    }
}
