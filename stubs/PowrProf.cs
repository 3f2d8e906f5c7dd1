// Stand-in for the host's power management (powrprof): the calls that Module makes, as managed
// members of Module with the imports' signatures. The schemes are kept on disk, in the folder that
// SECURITY_POWER_DIR names: a folder per scheme index holding its name, description, power policy
// and processor policy, beside the global policy and the active index. SECURITY_NO_SUSPEND,
// SECURITY_NO_HIBERNATE and SECURITY_READ_ONLY take away suspend, hibernate and the writes.
using System;
using System.IO;

#nullable disable

internal partial class Module
{
    static string PowerPath(params string[] parts) => Path.Combine([Environment.GetEnvironmentVariable("SECURITY_POWER_DIR") ?? Path.Combine(Path.GetTempPath(), "security-power"), .. parts]);

    // 1 unless the variable is set.
    static byte Allowed(string variable) => (byte)(Environment.GetEnvironmentVariable(variable) == null ? 1 : 0);

    static unsafe byte ReadBlock(string path, void* block, int size)
    {
        if (!File.Exists(path))
            return 0;
        File.ReadAllBytes(path).AsSpan(0, size).CopyTo(new Span<byte>(block, size));
        return 1;
    }

    static unsafe byte WriteBlock(string path, void* block, int size)
    {
        if (CanUserWritePwrScheme() == 0)
            return 0;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, new ReadOnlySpan<byte>(block, size));
        return 1;
    }

    public static unsafe byte ReadPwrScheme(uint p0, _POWER_POLICY* p1) => ReadBlock(PowerPath(p0.ToString(), "policy"), p1, sizeof(_POWER_POLICY));

    public static unsafe byte ReadProcessorPwrScheme(uint p0, _MACHINE_PROCESSOR_POWER_POLICY* p1) => ReadBlock(PowerPath(p0.ToString(), "processor"), p1, sizeof(_MACHINE_PROCESSOR_POWER_POLICY));

    public static unsafe byte ReadGlobalPwrPolicy(_GLOBAL_POWER_POLICY* p0) => ReadBlock(PowerPath("global"), p0, sizeof(_GLOBAL_POWER_POLICY));

    public static unsafe byte WriteProcessorPwrScheme(uint p0, _MACHINE_PROCESSOR_POWER_POLICY* p1) => WriteBlock(PowerPath(p0.ToString(), "processor"), p1, sizeof(_MACHINE_PROCESSOR_POWER_POLICY));

    public static unsafe byte WriteGlobalPwrPolicy(_GLOBAL_POWER_POLICY* p0) => WriteBlock(PowerPath("global"), p0, sizeof(_GLOBAL_POWER_POLICY));

    public static unsafe byte WritePwrScheme(uint* p0, sbyte* p1, sbyte* p2, _POWER_POLICY* p3)
    {
        // A null name or description keeps the stored one.
        if (WriteBlock(PowerPath(p0->ToString(), "policy"), p3, sizeof(_POWER_POLICY)) == 0)
            return 0;
        if (p1 != null)
            File.WriteAllText(PowerPath(p0->ToString(), "name"), new string(p1));
        if (p2 != null)
            File.WriteAllText(PowerPath(p0->ToString(), "description"), new string(p2));
        return 1;
    }

    public static byte DeletePwrScheme(uint p0)
    {
        if (CanUserWritePwrScheme() == 0 || !Directory.Exists(PowerPath(p0.ToString())))
            return 0;
        Directory.Delete(PowerPath(p0.ToString()), true);
        return 1;
    }

    public static unsafe byte SetActivePwrScheme(uint p0, _GLOBAL_POWER_POLICY* p1, _POWER_POLICY* p2)
    {
        // The policies are not applied: there is no machine here to apply them to.
        if (!Directory.Exists(PowerPath(p0.ToString())))
            return 0;
        File.WriteAllText(PowerPath("active"), p0.ToString());
        return 1;
    }

    public static unsafe byte GetActivePwrScheme(uint* p0)
    {
        if (!File.Exists(PowerPath("active")))
            return 0;
        *p0 = uint.Parse(File.ReadAllText(PowerPath("active")));
        return 1;
    }

    public static byte IsPwrSuspendAllowed() => Allowed("SECURITY_NO_SUSPEND");

    public static byte IsPwrHibernateAllowed() => Allowed("SECURITY_NO_HIBERNATE");

    public static byte CanUserWritePwrScheme() => Allowed("SECURITY_READ_ONLY");
}
