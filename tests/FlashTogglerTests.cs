using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The tests share the registry, so they stay in one class; each puts back the keys it touched.
public class FlashTogglerTests : IDisposable {
    private const String FlashKey = @"SOFTWARE\Classes\ShockwaveFlash.ShockwaveFlash\CLSID";
    private const String SettingsKey = @"Software\Microsoft\Windows\CurrentVersion\Ext\Settings";
    private const String BlockKey = SettingsKey + @"\{D27CDB6E-AE6D-11CF-96B8-444553540000}";
    private const String Heading = "Toggle Flash\n\n";

    private readonly String eventDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    /// <summary>
    /// xUnit builds a new instance per test, so these fields clear both keys before every test.
    /// </summary>
    private readonly SavedKey flash = new SavedKey(Registry.LocalMachine, FlashKey);
    private readonly SavedKey block = new SavedKey(Registry.CurrentUser, BlockKey);

    public FlashTogglerTests () {
        // Points Mono's event log at a private temp folder, so each test reads only its own
        // entries.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventDir);
    }

    public void Dispose () {
        flash.Restore();
        block.Restore();
        if (Directory.Exists(eventDir))
            Directory.Delete(eventDir, true);
    }

    [Fact]
    public void BlocksFlashOnOneRunAndUnblocksItOnTheNext () {
        MarkFlashInstalled();
        ScriptLauncher.Main(new String[0]);
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(BlockKey)) {
            Assert.Equal("", key.GetValue(""));
            Assert.Equal(1, key.GetValue("Flags"));
            Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("Flags"));
            Assert.Equal("*", key.GetValue("Version"));
        }
        ScriptLauncher.Main(new String[0]);
        Assert.Null(Registry.CurrentUser.OpenSubKey(BlockKey));
        // A successful run logs nothing, so the event folder is never created.
        Assert.False(Directory.Exists(eventDir));
    }

    [Fact]
    public void LogsNotInstalledAndWritesNothingWithoutFlash () {
        ScriptLauncher.Main(new String[0]);
        Assert.Null(Registry.CurrentUser.OpenSubKey(BlockKey));
        EventLogEntry entry = LastEvent();
        Assert.Equal(EventLogEntryType.Error, entry.EntryType);
        Assert.Equal("WSH", entry.Source);
        Assert.Equal(Heading + "Adobe Flash does not appear to be installed.", entry.Message);
    }

    [Fact]
    public void LogsTheDisableErrorWithTheMessageOfTheFailingWrite () {
        MarkFlashInstalled();
        // Mono keeps a key as a folder: a file in its place makes creating the block fail.
        Registry.CurrentUser.CreateSubKey(SettingsKey).Dispose();
        // Mono stores the path in lower case with forward slashes, and the file takes the block
        // key's own name.
        String blocker = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono", "registry", "CurrentUser", SettingsKey.ToLowerInvariant().Replace('\\', '/'), "{d27cdb6e-ae6d-11cf-96b8-444553540000}");
        File.WriteAllText(blocker, "");
        try {
            ScriptLauncher.Main(new String[0]);
        }
        finally {
            // Removed even if Main throws, so Dispose can restore the settings key.
            File.Delete(blocker);
        }
        Assert.Equal(Heading + "An error occured while attempting to disable Adobe Flash. The file '" + blocker + "' already exists.", LastEvent().Message);
    }

    [Fact]
    public void LogsTheEnableErrorAndKeepsTheBlockWhenItCannotBeDeleted () {
        MarkFlashInstalled();
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BlockKey)) {
            key.SetValue("Flags", 1, RegistryValueKind.DWord);
            // With a child key in place, the block cannot be removed, so the test expects the
            // enable error and the block to remain.
            key.CreateSubKey("Child").Dispose();
        }
        ScriptLauncher.Main(new String[0]);
        Assert.NotNull(Registry.CurrentUser.OpenSubKey(BlockKey));
        Assert.StartsWith(Heading + "An error occured while attempting to enable Adobe Flash. ", LastEvent().Message);
    }

    private static void MarkFlashInstalled () {
        // SetValue creates the missing path, and the default value marks Flash as installed.
        Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + FlashKey, "", "{D27CDB6E-AE6D-11CF-96B8-444553540000}");
    }

    private static EventLogEntry LastEvent () {
        EventLogEntryCollection entries = new EventLog("Application").Entries;
        // The newest entry is last.
        return entries[entries.Count - 1];
    }

    // What a key held before a test: its values, or else the first key on its path that was missing.
    // The key is cleared for the test, and Restore puts it back as it was.
    private sealed class SavedKey {
        private readonly RegistryKey root;
        private readonly String path;
        private readonly String missing;
        private readonly List<Tuple<String, Object, RegistryValueKind>> values = new List<Tuple<String, Object, RegistryValueKind>>();

        public SavedKey (RegistryKey root, String path) {
            this.root = root;
            this.path = path;
            String[] parts = path.Split('\\');
            // Checks each prefix of the path in turn and keeps the shortest one that is missing.
            for (int i = 1; i <= parts.Length && missing == null; i++) {
                String part = String.Join("\\", parts, 0, i);
                using (RegistryKey key = root.OpenSubKey(part)) {
                    if (key == null)
                        missing = part;
                }
            }
            if (missing == null) {
                using (RegistryKey key = root.OpenSubKey(path)) {
                    foreach (String name in key.GetValueNames())
                        values.Add(Tuple.Create(name, key.GetValue(name), key.GetValueKind(name)));
                }
            }
            // Passing false means an absent key is not an error.
            root.DeleteSubKeyTree(path, false);
        }

        public void Restore () {
            // Deleting the first missing ancestor also removes every key the test created below
            // it. A key that existed is deleted and rebuilt from the saved values.
            root.DeleteSubKeyTree(missing ?? path, false);
            if (missing != null)
                return;
            using (RegistryKey key = root.CreateSubKey(path)) {
                foreach (Tuple<String, Object, RegistryValueKind> value in values)
                    key.SetValue(value.Item1, value.Item2, value.Item3);
            }
        }
    }
}
