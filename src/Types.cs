using System.Runtime.InteropServices;

#nullable disable

/// <summary>
/// A power scheme as Module's methods reach it: the index, then the power policy (byte 8), the
/// processor policy (byte 152) and the global policy (byte 308). The methods always reach the
/// index through e + 4, so it is read at byte 4 of the scheme. Each field is named after the
/// Windows SDK field at its offset (../shared/layout.md).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 500)]
internal struct PwrScheme
{
    [FieldOffset(0)] public int index;
    [FieldOffset(12)] public int idleActionAc;
    [FieldOffset(24)] public int idleActionBattery;
    [FieldOffset(36)] public int inactivityTimeoutAc;
    [FieldOffset(40)] public int inactivityTimeoutBattery;
    [FieldOffset(64)] public int videoTimeoutAc;
    [FieldOffset(68)] public int videoTimeoutBattery;
    [FieldOffset(72)] public int spindownTimeoutAc;
    [FieldOffset(76)] public int spindownTimeoutBattery;
    [FieldOffset(116)] public int dozeS4TimeoutAc;
    [FieldOffset(120)] public int dozeS4TimeoutBattery;
    [FieldOffset(124)] public byte minThrottleAc;
    [FieldOffset(125)] public byte minThrottleBattery;
    [FieldOffset(160)] public byte dynamicThrottleAc;
    [FieldOffset(236)] public byte dynamicThrottleBattery;
    [FieldOffset(312)] public int powerButtonAcAction;
    [FieldOffset(320)] public int powerButtonAcEventCode;
    [FieldOffset(324)] public int powerButtonBatteryAction;
    [FieldOffset(332)] public int powerButtonBatteryEventCode;
    [FieldOffset(336)] public int sleepButtonAcAction;
    [FieldOffset(344)] public int sleepButtonAcEventCode;
    [FieldOffset(348)] public int sleepButtonBatteryAction;
    [FieldOffset(356)] public int sleepButtonBatteryEventCode;
    [FieldOffset(360)] public int lidCloseAcAction;
    [FieldOffset(372)] public int lidCloseBatteryAction;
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
