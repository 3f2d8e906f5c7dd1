/*
 * Checks Module's power-scheme methods against the folder named by SECURITY_POWER_DIR. The tests
 * cover round trips of a scheme and of the global block through storage, activation, refusals when
 * the flags forbid an action, and how each setter maps its input onto PwrScheme fields. Several
 * tests assert on raw byte offsets, so a change to the layout shows up here.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

#nullable disable

// The power tests change the process's environment, so they stay in one class, which xunit never
// runs in parallel with itself. Each test gets a scheme folder of its own.
public unsafe class PwrSchemeTests
{
    /// <summary>
    /// Each test gets a fresh folder, and clearing the three variables makes suspend, hibernate and
    /// writes allowed.
    /// </summary>
    public PwrSchemeTests()
    {
        Environment.SetEnvironmentVariable("SECURITY_POWER_DIR", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("SECURITY_NO_SUSPEND", null);
        Environment.SetEnvironmentVariable("SECURITY_NO_HIBERNATE", null);
        Environment.SetEnvironmentVariable("SECURITY_READ_ONLY", null);
    }

    static PwrScheme* New() => (PwrScheme*)NativeMemory.AllocZeroed((nuint)sizeof(PwrScheme));

    [Fact]
    public void WrittenSchemeReadsBackAndDeleteRemovesIt()
    {
        // One field in the power policy and one in the processor policy show that both blocks are
        // written; the description is null.
        PwrScheme* e = New();
        e->idleActionAc = 7;
        e->dynamicThrottleBattery = 3;
        Assert.True(Module.WriteScheme(e, 5, (sbyte*)Marshal.StringToHGlobalAnsi("Desk"), null));
        PwrScheme* read = New();
        Assert.True(Module.ReadScheme(read, 5));
        Assert.Equal(7, read->idleActionAc);
        Assert.Equal(3, read->dynamicThrottleBattery);
        Module.DeleteScheme(read, 5);
        Assert.False(Module.ReadScheme(New(), 5));
    }

    [Fact]
    public void EachSettingComesBackThroughItsGetterAfterSaveAndRead()
    {
        PwrScheme* e = New();
        // Scheme 1 is not stored yet, so the read fails and the zeroed scheme is the starting
        // point; Save with false stores it without activating it.
        Module.ReadScheme(e, 1);
        Module.SetSpeedMode(e, 3);
        Module.SetMinThrottle(e, 40);
        Module.SetMonitorTimeout(e, 15);
        Module.SetDiskTimeout(e, 20);
        Assert.True(Module.SetStandbyTimeout(e, 10));
        Assert.True(Module.SetHibernateTimeout(e, 30));
        Assert.True(Module.Save(e, false));
        PwrScheme* read = New();
        Assert.True(Module.ReadScheme(read, 1));
        Assert.Equal([3, 40, 15, 20, 10, 30], new[] { Module.GetSpeedMode(read), Module.GetMinThrottle(read), (int)Module.GetMonitorTimeout(read), (int)Module.GetDiskTimeout(read), (int)Module.GetStandbyTimeout(read), (int)Module.GetHibernateTimeout(read) });
    }

    [Fact]
    public void AlarmsActionsAndFlagsSurviveASaveAndReadOfTheGlobalBlock()
    {
        PwrScheme* e = New();
        Module.SetAlarmEnable(e, true, 2);
        Module.SetAlarmLevel(e, 50, 2);
        Module.SetAlarmAction(e, 2, 2);
        Module.SetLidCloseAction(e, 1);
        Module.SetPowerButtonAction(e, 3);
        Module.SetSleepButtonAction(e, 4);
        Module.SetPasswordOnResume(e, true);
        Module.SetBatteryMeter(e, true);
        // The global block is written straight from byte 308 and then read into a fresh scheme.
        Module.WriteGlobalPwrPolicy((_GLOBAL_POWER_POLICY*)((nuint)e + 308));
        PwrScheme* read = New();
        Assert.True(Module.ReadGlobalPolicy(read));
        // Alarm slots are 24 bytes each from byte 384, with enable at 0, level at 4 and action at
        // 8; action 2 is stored as 3.
        byte* slot = (byte*)read + 384 + 2 * 24;
        Assert.Equal([1, 50, 3], new[] { slot[0], *(int*)(slot + 4), *(int*)(slot + 8) });
        // Lid action 1 is stored as 2, power button 3 as 3, and sleep button 4 gives event code
        // 16.
        Assert.Equal([2, 3, 16], new[] { read->lidCloseBatteryAction, read->powerButtonBatteryAction, read->sleepButtonBatteryEventCode });
        Assert.True(Module.GetPasswordOnResume(read) && Module.GetBatteryMeter(read));
    }

    [Fact]
    public void SaveWithActiveActivatesTheSchemeAndIsRefusedWhenTheUserMayNotWrite()
    {
        PwrScheme* e = New();
        Module.ReadScheme(e, 4);
        Assert.True(Module.Save(e, true));
        uint active;
        Assert.Equal(1, Module.GetActivePwrScheme(&active));
        Assert.Equal(4u, active);
        // With SECURITY_READ_ONLY set, the user may not write, so Save fails and scheme 6 is never
        // stored.
        Environment.SetEnvironmentVariable("SECURITY_READ_ONLY", "1");
        Module.ReadScheme(e, 6);
        Assert.False(Module.Save(e, true));
        Assert.False(Module.ReadScheme(New(), 6));
    }

    [Fact]
    public void SpeedModesMapBothWaysAndModesOutsideOneToFourChangeNothing()
    {
        PwrScheme* e = New();
        for (uint mode = 1; mode <= 4; mode++)
        {
            Assert.True(Module.SetSpeedMode(e, mode));
            Assert.Equal((int)mode, Module.GetSpeedMode(e));
            Assert.Equal(e->dynamicThrottleAc, e->dynamicThrottleBattery);
        }
        // Modes 0 and 5 return true but leave mode 4 in place; a throttle value with no matching
        // mode reads back as 0.
        Assert.True(Module.SetSpeedMode(e, 0));
        Assert.True(Module.SetSpeedMode(e, 5));
        Assert.Equal(4, Module.GetSpeedMode(e));
        e->dynamicThrottleAc = 7;
        Assert.Equal(0, Module.GetSpeedMode(e));
    }

    [Fact]
    public void MinThrottleKeepsTheLowByte()
    {
        PwrScheme* e = New();
        // 300 does not fit the byte field, so 300 − 256 = 44 is kept.
        Module.SetMinThrottle(e, 300);
        Assert.Equal(44, Module.GetMinThrottle(e));
        Assert.Equal(44, e->minThrottleAc);
    }

    [Fact]
    public void HibernateTakesTheWholeTimeWithoutStandbyAndTheRelativePartWithIt()
    {
        PwrScheme* e = New();
        // Without standby, hibernate 30 sets the AC idle action to 3, and standby reads 0.
        Assert.True(Module.SetHibernateTimeout(e, 30));
        Assert.Equal(3, e->idleActionAc);
        Assert.Equal([30u, 0u], new[] { Module.GetHibernateTimeout(e), Module.GetStandbyTimeout(e) });
        e = New();
        Module.SetStandbyTimeout(e, 10);
        Module.SetHibernateTimeout(e, 30);
        // With standby 10, the doze time is the remaining 20 minutes in seconds: (30 − 10) × 60 =
        // 1200.
        Assert.Equal(1200, e->dozeS4TimeoutAc);
        Assert.Equal([30u, 10u], new[] { Module.GetHibernateTimeout(e), Module.GetStandbyTimeout(e) });
        e = New();
        Module.SetHibernateTimeout(e, 30);
        // Hibernate 10 after 30, with no standby, clears both doze times and reads back 10.
        Module.SetHibernateTimeout(e, 10);
        Assert.Equal([0, 0], new[] { e->dozeS4TimeoutBattery, e->dozeS4TimeoutAc });
        Assert.Equal(10u, Module.GetHibernateTimeout(e));
    }

    [Fact]
    public void StandbyAndHibernateRefusedWithoutSuspendOrHibernate()
    {
        PwrScheme* e = New();
        Environment.SetEnvironmentVariable("SECURITY_NO_SUSPEND", "1");
        Assert.False(Module.SetStandbyTimeout(e, 10));
        Assert.Equal(0, e->inactivityTimeoutBattery);
        Environment.SetEnvironmentVariable("SECURITY_NO_HIBERNATE", "1");
        // With hibernate refused, the call fails, but the battery inactivity timeout is expected
        // at 30 × 60 = 1800; a later call leaves the doze time at 0.
        Assert.False(Module.SetHibernateTimeout(e, 30));
        Assert.Equal(1800, e->inactivityTimeoutBattery);
        Assert.False(Module.SetHibernateTimeout(e, 40));
        Assert.Equal(0, e->dozeS4TimeoutBattery);
    }

    [Fact]
    public void ActionTablesAndButtonCaseZeroKeepingOtherBits()
    {
        PwrScheme* e = New();
        int* action = (int*)((byte*)e + 392 + 24);
        // Alarm actions 0 to 3 are stored as 0, 2, 3 and 6; action 4 leaves the last value in
        // place.
        int[] stored = [0, 2, 3, 6];
        for (int i = 0; i < 4; i++)
        {
            Module.SetAlarmAction(e, i, 1);
            Assert.Equal(stored[i], *action);
        }
        Module.SetAlarmAction(e, 4, 1);
        Module.SetLidCloseAction(e, 2);
        Module.SetLidCloseAction(e, 3);
        Assert.Equal([6, 3, 3], new[] { *action, e->lidCloseAcAction, e->lidCloseBatteryAction });
        // Power button 1 stores action 0 with event code 8 on both sides.
        Module.SetPowerButtonAction(e, 1);
        Assert.Equal([0, 8, 8], new[] { e->powerButtonAcAction, e->powerButtonAcEventCode, e->powerButtonBatteryEventCode });
        // Case 0 turns 0x19 into 0x80000001 by clearing bits 0x18, setting the top bit and keeping
        // the low bits; the sleep button turns 0x1A into 0x80000002 the same way.
        e->powerButtonAcEventCode = 0x19;
        Module.SetPowerButtonAction(e, 0);
        Assert.Equal(unchecked((int)0x80000001), e->powerButtonAcEventCode);
        // Sleep button 2 stores action 2 on both sides and leaves the AC event code at 0.
        Module.SetSleepButtonAction(e, 2);
        Assert.Equal([2, 2, 0], new[] { e->sleepButtonAcAction, e->sleepButtonBatteryAction, e->sleepButtonAcEventCode });
        e->sleepButtonBatteryEventCode = 0x1A;
        Module.SetSleepButtonAction(e, 0);
        Assert.Equal(unchecked((int)0x80000002), e->sleepButtonBatteryEventCode);
    }
}
