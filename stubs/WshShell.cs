// Stand-in for Windows Script Host's shell object ("WScript.Shell"), which is COM and can't be had
// here: the four methods that FlashToggler.Main calls, on Mono's registry and event log.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

[ProgId("WScript.Shell")]
public class WshShell {

    // A path ending in a backslash names the key's default value.
    public Object RegRead (String path) {
        String subKey, valueName;
        RegistryKey root = Root(path, out subKey, out valueName);
        using (RegistryKey key = root.OpenSubKey(subKey)) {
            Object value = key == null ? null : key.GetValue(valueName);
            if (value == null)
                throw new IOException("Unable to open registry key \"" + path + "\" for reading.");
            return value;
        }
    }

    public void RegWrite (String path, Object value, String type = "REG_SZ") {
        String subKey, valueName;
        RegistryKey root = Root(path, out subKey, out valueName);
        RegistryValueKind kind;
        switch (type) {
            case "REG_SZ":
                kind = RegistryValueKind.String;
                value = Convert.ToString(value);
                break;
            case "REG_DWORD":
                kind = RegistryValueKind.DWord;
                value = Convert.ToInt32(value);
                break;
            default:
                throw new ArgumentException("Invalid registry type \"" + type + "\".");
        }
        using (RegistryKey key = root.CreateSubKey(subKey)) {
            key.SetValue(valueName, value, kind);
        }
    }

    // A path ending in a backslash deletes the key, which must have no subkeys; else the value.
    public void RegDelete (String path) {
        String subKey, valueName;
        RegistryKey root = Root(path, out subKey, out valueName);
        if (valueName.Length == 0) {
            root.DeleteSubKey(subKey);
            return;
        }
        using (RegistryKey key = root.OpenSubKey(subKey, true)) {
            if (key == null)
                throw new IOException("Unable to open registry key \"" + path + "\" for deleting.");
            key.DeleteValue(valueName);
        }
    }

    public void LogEvent (int type, String message) {
        EventLog.WriteEntry("WSH", message, (EventLogEntryType)type);
    }

    private static RegistryKey Root (String path, out String subKey, out String valueName) {
        int first = path.IndexOf('\\');
        int last = path.LastIndexOf('\\');
        subKey = path.Substring(first + 1, last - first - 1);
        valueName = path.Substring(last + 1);
        switch (path.Substring(0, first)) {
            case "HKCU":
                return Registry.CurrentUser;
            case "HKLM":
                return Registry.LocalMachine;
            default:
                throw new ArgumentException("Invalid root in registry key \"" + path + "\".");
        }
    }
}
