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

    public static unsafe byte ReadPwrScheme(uint index, _POWER_POLICY* policy) => ReadBlock(PowerPath(index.ToString(), "policy"), policy, sizeof(_POWER_POLICY));

    public static unsafe byte ReadProcessorPwrScheme(uint index, _MACHINE_PROCESSOR_POWER_POLICY* policy) => ReadBlock(PowerPath(index.ToString(), "processor"), policy, sizeof(_MACHINE_PROCESSOR_POWER_POLICY));

    public static unsafe byte ReadGlobalPwrPolicy(_GLOBAL_POWER_POLICY* policy) => ReadBlock(PowerPath("global"), policy, sizeof(_GLOBAL_POWER_POLICY));

    public static unsafe byte WriteProcessorPwrScheme(uint index, _MACHINE_PROCESSOR_POWER_POLICY* policy) => WriteBlock(PowerPath(index.ToString(), "processor"), policy, sizeof(_MACHINE_PROCESSOR_POWER_POLICY));

    public static unsafe byte WriteGlobalPwrPolicy(_GLOBAL_POWER_POLICY* policy) => WriteBlock(PowerPath("global"), policy, sizeof(_GLOBAL_POWER_POLICY));

    public static unsafe byte WritePwrScheme(uint* index, sbyte* name, sbyte* description, _POWER_POLICY* policy)
    {
        // A null name or description keeps the stored one.
        if (WriteBlock(PowerPath(index->ToString(), "policy"), policy, sizeof(_POWER_POLICY)) == 0)
            return 0;
        if (name != null)
            File.WriteAllText(PowerPath(index->ToString(), "name"), new string(name));
        if (description != null)
            File.WriteAllText(PowerPath(index->ToString(), "description"), new string(description));
        return 1;
    }

    public static byte DeletePwrScheme(uint index)
    {
        if (CanUserWritePwrScheme() == 0 || !Directory.Exists(PowerPath(index.ToString())))
            return 0;
        Directory.Delete(PowerPath(index.ToString()), true);
        return 1;
    }

    public static unsafe byte SetActivePwrScheme(uint index, _GLOBAL_POWER_POLICY* globalPolicy, _POWER_POLICY* policy)
    {
        // The policies are not applied: there is no machine here to apply them to.
        if (!Directory.Exists(PowerPath(index.ToString())))
            return 0;
        File.WriteAllText(PowerPath("active"), index.ToString());
        return 1;
    }

    public static unsafe byte GetActivePwrScheme(uint* index)
    {
        if (!File.Exists(PowerPath("active")))
            return 0;
        *index = uint.Parse(File.ReadAllText(PowerPath("active")));
        return 1;
    }

    public static byte IsPwrSuspendAllowed() => Allowed("SECURITY_NO_SUSPEND");

    public static byte IsPwrHibernateAllowed() => Allowed("SECURITY_NO_HIBERNATE");

    public static byte CanUserWritePwrScheme() => Allowed("SECURITY_READ_ONLY");
}
