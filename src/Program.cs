/*
 * Parses the command line into one of five commands and runs it against one zeroed, unmanaged
 * PwrScheme through Module's methods. Results go to standard output, and errors go to standard
 * error with exit code 1. show and save read a scheme by index together with the global policy.
 * save applies name=value settings in order, stores the scheme and the global block, then prints
 * the result through Show. copy and delete work on stored schemes by index, while protect sets and
 * prints the static device-protection flags and needs no scheme.
 */
using System;
using System.Runtime.InteropServices;

#nullable disable

/// <summary>
/// The start: reads, edits, saves, copies and deletes power schemes, and sets the device-protection
/// state, through Module's methods on a real PwrScheme.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Alarm settings take a slot digit 0 to 3 after the name, as in alarmlevel2=50; every other
    /// setting and every protect flag takes none.
    /// </summary>
    const string Usage = "usage: show <index> | save <index> <name> <description> [setting=value ...] | copy <from> <to> <name> <description> | delete <index> | protect [flag=value ...]";

    static unsafe int Main(string[] args)
    {
        PwrScheme* e = (PwrScheme*)NativeMemory.AllocZeroed((nuint)sizeof(PwrScheme));
        string command = args.Length > 0 ? args[0] : "";
        int index, to = 0;
        // Each command needs its exact argument count and numeric indexes; a wrong count, or a
        // Number failure after its own message, falls through to the usage line.
        if (command == "show" && args.Length == 2 && Number(args[1], out index))
            return Show(e, index);
        if (command == "save" && args.Length >= 4 && Number(args[1], out index))
            return Save(e, index, args);
        if (command == "copy" && args.Length == 5 && Number(args[1], out index) && Number(args[2], out to))
        {
            // A source that is not stored ends here; otherwise its policies, now in e, are written
            // under the target index with the new name and description.
            if (!Module.ReadScheme(e, index))
                return NotStored(index);
            if (Module.WriteScheme(e, to, Ansi(args[3]), Ansi(args[4])))
                return 0;
            Console.Error.WriteLine($"copy {to}: false");
            return 1;
        }
        if (command == "delete" && args.Length == 2 && Number(args[1], out index))
        {
            if (Module.DeleteScheme(e, index))
                return 0;
            Console.Error.WriteLine($"delete {index}: false");
            return 1;
        }
        if (command == "protect")
            return Protect(args);
        Console.Error.WriteLine(Usage);
        return 1;
    }

    static unsafe int Show(PwrScheme* e, int index)
    {
        if (!Module.ReadScheme(e, index))
            return NotStored(index);
        Module.ReadGlobalPolicy(e);
        uint active;
        Console.WriteLine($"speed={Module.GetSpeedMode(e)}");
        Console.WriteLine($"throttle={Module.GetMinThrottle(e)}");
        Console.WriteLine($"monitor={Module.GetMonitorTimeout(e)}");
        Console.WriteLine($"disk={Module.GetDiskTimeout(e)}");
        Console.WriteLine($"standby={Module.GetStandbyTimeout(e)}");
        Console.WriteLine($"hibernate={Module.GetHibernateTimeout(e)}");
        Console.WriteLine($"password={(Module.GetPasswordOnResume(e) ? 1 : 0)}");
        Console.WriteLine($"icon={(Module.GetBatteryMeter(e) ? 1 : 0)}");
        // The && order means active is compared only after GetActivePwrScheme has reported success
        // and filled it; no active record prints 0.
        Console.WriteLine($"active={(Module.GetActivePwrScheme(&active) != 0 && active == index ? 1 : 0)}");
        return 0;
    }

    static unsafe int Save(PwrScheme* e, int index, string[] args)
    {
        // A scheme that is not stored yet starts blank.
        Module.ReadScheme(e, index);
        Module.ReadGlobalPolicy(e);
        bool active = false;
        // Settings follow the name and description at args[2] and args[3] and apply in order, so a
        // repeated setting takes its last value.
        for (int i = 4; i < args.Length; i++)
        {
            if (!Setting(args[i], out string name, out int slot, out int value))
                return 1;
            bool result = true;
            // A name with the wrong kind of slot, such as speed2=1 or a bare alarm=1, reaches
            // default and ends the run before Save.
            switch (name, slot)
            {
                case ("speed", -1): result = Module.SetSpeedMode(e, (uint)value); break;
                case ("throttle", -1): result = Module.SetMinThrottle(e, value); break;
                case ("monitor", -1): result = Module.SetMonitorTimeout(e, (uint)value); break;
                case ("disk", -1): result = Module.SetDiskTimeout(e, (uint)value); break;
                case ("standby", -1): result = Module.SetStandbyTimeout(e, (uint)value); break;
                case ("hibernate", -1): result = Module.SetHibernateTimeout(e, (uint)value); break;
                case ("password", -1): Module.SetPasswordOnResume(e, value != 0); break;
                case ("icon", -1): Module.SetBatteryMeter(e, value != 0); break;
                case ("lid", -1): Module.SetLidCloseAction(e, value); break;
                case ("power", -1): Module.SetPowerButtonAction(e, value); break;
                case ("sleep", -1): Module.SetSleepButtonAction(e, value); break;
                case ("active", -1): active = value == 1; break;
                case ("alarm", >= 0): Module.SetAlarmEnable(e, value != 0, slot); break;
                case ("alarmlevel", >= 0): Module.SetAlarmLevel(e, (uint)value, slot); break;
                case ("alarmaction", >= 0): Module.SetAlarmAction(e, value, slot); break;
                default: return Unknown(args[i]);
            }
            // Only the six setters that return bool can make result false; a refused setting is
            // printed, but the loop and the save go on.
            if (!result)
                Console.WriteLine($"{args[i]}: false");
        }
        Module.CurPolInUse_sName = Ansi(args[2]);
        Module.CurPolInUse_sDesc = Ansi(args[3]);
        if (!Module.Save(e, active))
        {
            Console.Error.WriteLine($"save {index}: false");
            return 1;
        }
        // The global block from byte 308 holds the alarm, lid, button and flag fields, and it is
        // written after the scheme.
        Module.WriteGlobalPwrPolicy((_GLOBAL_POWER_POLICY*)((nuint)e + 308));
        // Show reads the scheme back into e, so the printout is what was stored.
        return Show(e, index);
    }

    static unsafe int Protect(string[] args)
    {
        // The struct is empty, and the methods keep the flags in Module's statics, so any instance
        // serves.
        quavoVelFunc q;
        quavoVelFunc* e = &q;
        for (int i = 1; i < args.Length; i++)
        {
            if (!Setting(args[i], out string name, out int slot, out int value))
                return 1;
            switch (name, slot)
            {
                case ("hdd", -1): Module.SetHddWriteProtected(e, value); break;
                case ("cdrom", -1): Module.SetCdRomWriteProtected(e, value); break;
                case ("index", -1): Module.SetIndexNumber(e, value); break;
                case ("tray", -1): Module.SetTrayIconReceiverWasFound(e, value); break;
                case ("hdduser", -1): Module.SetHddWriteProtectedByUser(e, value); break;
                case ("shaking", -1): Module.SetShaking(e, value); break;
                case ("beeping", -1): Module.SetBeeping(e, value); break;
                case ("boot", -1): Module.SetBootStatusSet(e, value); break;
                default: return Unknown(args[i]);
            }
        }
        Console.WriteLine($"hdd={Module.GetHddWriteProtected(e)}");
        Console.WriteLine($"cdrom={Module.GetCdRomWriteProtected(e)}");
        Console.WriteLine($"index={Module.GetIndexNumber(e)}");
        Console.WriteLine($"tray={Module.GetTrayIconReceiverWasFound(e)}");
        Console.WriteLine($"hdduser={Module.GetHddWriteProtectedByUser(e)}");
        Console.WriteLine($"shaking={Module.GetShaking(e)}");
        Console.WriteLine($"beeping={Module.GetBeeping(e)}");
        Console.WriteLine($"boot={Module.GetBootStatusSet(e)}");
        return 0;
    }

    // Splits name=value; a name ending in an alarm slot 0..3 gives the slot, any other gives -1.
    static bool Setting(string text, out string name, out int slot, out int value)
    {
        // Example: alarmlevel2=50 splits into alarmlevel2 and 50, and trimming the 2 gives name
        // alarmlevel, slot 2 and value 50; speed=3 trims nothing, so its slot is -1.
        string[] parts = text.Split('=');
        name = parts[0].TrimEnd('0', '1', '2', '3');
        // A slot comes only from exactly one trimmed digit, so alarm12=1 gives name alarm, slot
        // -1.
        slot = name.Length == parts[0].Length - 1 ? parts[0][^1] - '0' : -1;
        value = 0;
        // Text with no '=' or with two of them is reported as unknown; a non-numeric value is
        // reported by Number instead.
        if (parts.Length == 2)
            return Number(parts[1], out value);
        Unknown(text);
        return false;
    }

    static bool Number(string text, out int value)
    {
        if (int.TryParse(text, out value))
            return true;
        Console.Error.WriteLine($"not a number: {text}");
        return false;
    }

    /// <summary>
    /// NotStored and Unknown both return 1, so callers can return them directly as the exit code.
    /// </summary>
    static int NotStored(int index)
    {
        Console.Error.WriteLine($"scheme {index} is not stored");
        return 1;
    }

    static int Unknown(string setting)
    {
        Console.Error.WriteLine($"unknown setting: {setting}");
        return 1;
    }

    /// <summary>
    /// Module's methods take char pointers, so each string is copied into zero-terminated unmanaged
    /// ANSI memory.
    /// </summary>
    static unsafe sbyte* Ansi(string text) => (sbyte*)Marshal.StringToHGlobalAnsi(text);
}
