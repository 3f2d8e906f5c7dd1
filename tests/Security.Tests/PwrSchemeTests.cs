using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

#nullable disable

// The power tests change the process's environment, so they stay in one class, which xunit never
// runs in parallel with itself. Each test gets a scheme folder of its own.
public unsafe class PwrSchemeTests
{
    public PwrSchemeTests()
    {
        Environment.SetEnvironmentVariable("SECURITY_POWER_DIR", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("SECURITY_NO_SUSPEND", null);
        Environment.SetEnvironmentVariable("SECURITY_NO_HIBERNATE", null);
        Environment.SetEnvironmentVariable("SECURITY_READ_ONLY", null);
    }

    static PwrScheme* New() => (PwrScheme*)NativeMemory.AllocZeroed((nuint)sizeof(PwrScheme));

    [Fact]
    public void SchemeWrittenWithNbReadsBackWithMyAndNcRemovesIt()
    {
        PwrScheme* e = New();
        e->hibernateTimeoutAc = 7;
        e->diskTypeBattery = 3;
        Assert.True(Module.nb(e, 5, (sbyte*)Marshal.StringToHGlobalAnsi("Desk"), null));
        PwrScheme* read = New();
        Assert.True(Module.my(read, 5));
        Assert.Equal(7, read->hibernateTimeoutAc);
        Assert.Equal(3, read->diskTypeBattery);
        Module.nc(read, 5);
        Assert.False(Module.my(New(), 5));
    }

    [Fact]
    public void EachSettingComesBackThroughItsGetterAfterOjAndMy()
    {
        PwrScheme* e = New();
        Module.my(e, 1);
        Module.ne(e, 3);
        Module.ng(e, 40);
        Module.ni(e, 15);
        Module.nk(e, 20);
        Assert.True(Module.nm(e, 10));
        Assert.True(Module.no(e, 30));
        Assert.True(Module.oj(e, false));
        PwrScheme* read = New();
        Assert.True(Module.my(read, 1));
        Assert.Equal([3, 40, 15, 20, 10, 30], new[] { Module.nd(read), Module.nf(read), (int)Module.nh(read), (int)Module.nj(read), (int)Module.nl(read), (int)Module.nn(read) });
    }

    [Fact]
    public void AlarmsActionsAndFlagsSurviveASaveOfTheGlobalBlockAndMz()
    {
        PwrScheme* e = New();
        Module.nq(e, true, 2);
        Module.ns(e, 50, 2);
        Module.nw(e, 2, 2);
        Module.oa(e, 1);
        Module.oc(e, 3);
        Module.oe(e, 4);
        Module.og(e, true);
        Module.oi(e, true);
        Module.WriteGlobalPwrPolicy((_GLOBAL_POWER_POLICY*)((nuint)e + 308));
        PwrScheme* read = New();
        Assert.True(Module.mz(read));
        byte* slot = (byte*)read + 384 + 2 * 24;
        Assert.Equal([1, 50, 3], new[] { slot[0], *(int*)(slot + 4), *(int*)(slot + 8) });
        Assert.Equal([2, 3, 16], new[] { read->thresholdLevel1BatteryAction, read->thresholdLevel2BatteryAction, read->packedValueEB });
        Assert.True(Module.of(read) && Module.oh(read));
    }

    [Fact]
    public void OjWithActiveActivatesTheSchemeAndIsRefusedWhenTheUserMayNotWrite()
    {
        PwrScheme* e = New();
        Module.my(e, 4);
        Assert.True(Module.oj(e, true));
        uint active;
        Assert.Equal(1, Module.GetActivePwrScheme(&active));
        Assert.Equal(4u, active);
        Environment.SetEnvironmentVariable("SECURITY_READ_ONLY", "1");
        Module.my(e, 6);
        Assert.False(Module.oj(e, true));
        Assert.False(Module.my(New(), 6));
    }

    [Fact]
    public void NdAndNeMapSpeedModesBothWaysAndLeaveModesOutsideOneToFour()
    {
        PwrScheme* e = New();
        for (uint mode = 1; mode <= 4; mode++)
        {
            Assert.True(Module.ne(e, mode));
            Assert.Equal((int)mode, Module.nd(e));
            Assert.Equal(e->diskType, e->diskTypeBattery);
        }
        Assert.True(Module.ne(e, 0));
        Assert.True(Module.ne(e, 5));
        Assert.Equal(4, Module.nd(e));
        e->diskType = 7;
        Assert.Equal(0, Module.nd(e));
    }

    [Fact]
    public void NgKeepsTheLowByte()
    {
        PwrScheme* e = New();
        Module.ng(e, 300);
        Assert.Equal(44, Module.nf(e));
        Assert.Equal(44, e->minThrottleSleeping);
    }

    [Fact]
    public void HibernateTakesTheWholeTimeWithoutStandbyAndTheHybridPartWithIt()
    {
        PwrScheme* e = New();
        Assert.True(Module.no(e, 30));
        Assert.Equal(3, e->hibernateTimeoutAc);
        Assert.Equal([30u, 0u], new[] { Module.nn(e), Module.nl(e) });
        e = New();
        Module.nm(e, 10);
        Module.no(e, 30);
        Assert.Equal(1200, e->packedValueAcA);
        Assert.Equal([30u, 10u], new[] { Module.nn(e), Module.nl(e) });
        e = New();
        Module.no(e, 30);
        Module.no(e, 10);
        Assert.Equal([0, 0], new[] { e->hybridSleepTimeoutBattery, e->packedValueAcA });
        Assert.Equal(10u, Module.nn(e));
    }

    [Fact]
    public void NmAndNoWithoutSuspendOrHibernate()
    {
        PwrScheme* e = New();
        Environment.SetEnvironmentVariable("SECURITY_NO_SUSPEND", "1");
        Assert.False(Module.nm(e, 10));
        Assert.Equal(0, e->inactivityTimeoutBattery);
        Environment.SetEnvironmentVariable("SECURITY_NO_HIBERNATE", "1");
        Assert.False(Module.no(e, 30));
        Assert.Equal(1800, e->inactivityTimeoutBattery);
        Assert.False(Module.no(e, 40));
        Assert.Equal(0, e->hybridSleepTimeoutBattery);
    }

    [Fact]
    public void ActionTablesAndOcOeCaseZeroKeepingOtherBits()
    {
        PwrScheme* e = New();
        int* action = (int*)((byte*)e + 392 + 24);
        int[] stored = [0, 2, 3, 6];
        for (int i = 0; i < 4; i++)
        {
            Module.nw(e, i, 1);
            Assert.Equal(stored[i], *action);
        }
        Module.nw(e, 4, 1);
        Module.oa(e, 2);
        Module.oa(e, 3);
        Assert.Equal([6, 3, 3], new[] { *action, e->thresholdLevel1AcAction, e->thresholdLevel1BatteryAction });
        Module.oc(e, 1);
        Assert.Equal([0, 8, 8], new[] { e->thresholdLevel2AcAction, e->packedValueBB, e->packedValueCB });
        e->packedValueBB = 0x19;
        Module.oc(e, 0);
        Assert.Equal(unchecked((int)0x80000001), e->packedValueBB);
        Module.oe(e, 2);
        Assert.Equal([2, 2, 0], new[] { e->thresholdLevel3AcAction, e->thresholdLevel3BatteryAction, e->packedValueDB });
        e->packedValueEB = 0x1A;
        Module.oe(e, 0);
        Assert.Equal(unchecked((int)0x80000002), e->packedValueEB);
    }
}
