using System.Runtime.InteropServices;

#nullable disable

/// <summary>
/// A power scheme as Module's methods reach it: the index, then the power policy (byte 8), the
/// processor policy (byte 152) and the global policy (byte 308). The methods always reach the
/// index through e + 4, so it is read at byte 4 of the scheme.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 500)]
internal struct PwrScheme
{
    [FieldOffset(0)] public int index;
    [FieldOffset(12)] public int hibernateTimeoutAc;
    [FieldOffset(24)] public int hibernateTimeoutBattery;
    [FieldOffset(36)] public int inactivityTimeoutAc;
    [FieldOffset(40)] public int inactivityTimeoutBattery;
    [FieldOffset(64)] public int fanThrottleToleranceSleeping;
    [FieldOffset(68)] public int fanThrottleToleranceBattery;
    [FieldOffset(72)] public int fanThrottleTolerance;
    [FieldOffset(76)] public int field_76;
    [FieldOffset(116)] public int packedValueAcA;
    [FieldOffset(120)] public int hybridSleepTimeoutBattery;
    [FieldOffset(124)] public byte minThrottleSleeping;
    [FieldOffset(125)] public byte minThrottleBattery;
    [FieldOffset(160)] public byte diskType;
    [FieldOffset(236)] public byte diskTypeBattery;
    [FieldOffset(312)] public int thresholdLevel2AcAction;
    [FieldOffset(320)] public int packedValueBB;
    [FieldOffset(324)] public int thresholdLevel2BatteryAction;
    [FieldOffset(332)] public int packedValueCB;
    [FieldOffset(336)] public int thresholdLevel3AcAction;
    [FieldOffset(344)] public int packedValueDB;
    [FieldOffset(348)] public int thresholdLevel3BatteryAction;
    [FieldOffset(356)] public int packedValueEB;
    [FieldOffset(360)] public int thresholdLevel1AcAction;
    [FieldOffset(372)] public int thresholdLevel1BatteryAction;
    [FieldOffset(480)] public int flags;
}

/// <summary>
/// The device-protection object. It has no fields: its methods keep the state in Module's
/// static ints.
/// </summary>
internal struct quavoVelFunc
{
}

/// <summary>
/// The WMI event sink. Its reference count sits at byte 4.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct EventSink
{
    [FieldOffset(4)] public int m_lRef;
}
