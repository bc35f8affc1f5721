using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace QuadaFen.Tests
{
    /// <summary>
    /// Each test starts the built program under mono as the README's start command does, in a
    /// folder of its own with a stand-in dock of its own, and checks one update path.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        static readonly string root = FindRoot();
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and no dock
        /// state is shared.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "quadafen-test-" + Guid.NewGuid().ToString("N"));
        readonly string dock;

        public UpdateTests()
        {
            dock = Path.Combine(folder, "dock");
            Directory.CreateDirectory(dock);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder until a parent holds stubs; that parent is also
            // where src/Resources is found.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        /// <summary>
        /// Runs the program with the stand-ins first on PATH (unless left out; without mono, PATH
        /// holds them alone) and the dock named by DOCK_DIR (unless left out); the program's own
        /// temp folder goes into the test folder.
        /// </summary>
        int Run(out string console, bool with_cmd = true, bool with_dock = true, bool with_mono = true)
        {
            // The path is quoted so a test output folder with spaces stays one argument.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuadaFen.exe") + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.WorkingDirectory = folder;
            info.EnvironmentVariables["TMPDIR"] = folder;
            // Makes mono resolve paths case-insensitively and accept backslash separators.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (with_cmd)
            {
                // The separator is ":", so this PATH form assumes a Unix host.
                info.EnvironmentVariables["PATH"] = Path.Combine(root, "stubs") + (with_mono ? ":" + Environment.GetEnvironmentVariable("PATH") : "");
            }
            if (with_dock)
            {
                info.EnvironmentVariables["DOCK_DIR"] = dock;
            }
            else
            {
                info.EnvironmentVariables.Remove("DOCK_DIR");
            }
            using (var process = Process.Start(info))
            {
                // Output is read to the end before waiting, so a full pipe buffer cannot block the
                // child while the test waits on it.
                console = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        string Result()
        {
            return File.ReadAllText(Path.Combine(folder, "MCU_update_result.txt"));
        }

        void AssertFlashed()
        {
            // "app" shows that DEVICE_REBOOT ran after BOOT_JUMP, and equal bytes show that
            // APP_UPDATE copied MCU_FW.bin over app.bin.
            Assert.Equal("app", File.ReadAllText(Path.Combine(dock, "mode")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(root, "src", "Resources", "MCU_FW.bin")), File.ReadAllBytes(Path.Combine(dock, "app.bin")));
        }

        [Fact]
        public void OutOfDateDockIsFlashed()
        {
            File.WriteAllBytes(Path.Combine(dock, "app.bin"), new byte[] { 0x00, 0x28 });

            Assert.Equal(0, Run(out string console));
            Assert.Contains("Enter Update Mode", console);
            Assert.Contains("Update Successful", console);
            Assert.Contains("Result:Success", Result());
            AssertFlashed();
        }

        [Fact]
        public void UpToDateDockIsLeftAlone()
        {
            // Reported as "0x1 0x0 0x29"; the third byte is never reported and only shows the file
            // is left untouched.
            byte[] app = { 0x00, 0x29, 0x01 };
            File.WriteAllBytes(Path.Combine(dock, "app.bin"), app);

            Assert.Equal(21, Run(out string console));
            Assert.Contains("MCU firmware is the latest version.", console);
            Assert.DoesNotContain("has failed", console);
            // The raw version line must go to log.txt only, not to the console.
            Assert.DoesNotContain("0x1 0x0 0x29", console);
            Assert.Contains("Error:STATUS_DEVICE_APP_LATEST_VERSION", Result());
            Assert.Contains("Error Code:21", Result());
            Assert.Equal(app, File.ReadAllBytes(Path.Combine(dock, "app.bin")));
            Assert.Contains("0x1 0x0 0x29", File.ReadAllText(Path.Combine(folder, "log.txt")));
        }

        [Fact]
        public void DockInBootloaderIsFlashedWithoutPowerModeStep()
        {
            // In boot mode, BOOT_STATUS returns GET_BOOT_STATUS_ERROR and BOOT_JUMP would fail, so
            // the update must begin at the erase step.
            File.WriteAllText(Path.Combine(dock, "mode"), "boot");
            File.WriteAllBytes(Path.Combine(dock, "app.bin"), new byte[] { 0x00, 0x28 });

            Assert.Equal(0, Run(out string console));
            Assert.DoesNotContain("Enter Update Mode", console);
            Assert.Contains("Update Successful", console);
            AssertFlashed();
        }

        [Fact]
        public void DockInUnsupportedModeIsLeftAlone()
        {
            // Reported as "0x1 0x9 0x55", the bootloader's 50K mode.
            byte[] app = { 0x09, 0x55 };
            File.WriteAllBytes(Path.Combine(dock, "app.bin"), app);

            Assert.Equal(17, Run(out string console));
            Assert.Contains("Error:STATUS_DEVICE_BOOT_50K_MODE_ERROR", Result());
            Assert.Equal(app, File.ReadAllBytes(Path.Combine(dock, "app.bin")));
        }

        [Fact]
        public void DockLostAtPowerModeSwitchFails()
        {
            File.WriteAllBytes(Path.Combine(dock, "app.bin"), new byte[] { 0x00, 0x28 });
            File.WriteAllText(Path.Combine(dock, "unplug"), "");

            Assert.Equal(6, Run(out string console));
            Assert.Contains("Enter Update Mode", console);
            Assert.Contains("The firmware has failed in the update process.", console);
            Assert.Contains("Error Code:6", Result());
        }

        [Fact]
        public void FlasherThatDoesNotRunFails()
        {
            File.WriteAllBytes(Path.Combine(dock, "app.bin"), new byte[] { 0x00, 0x28 });

            // The command processor prints only its own "mono: not found" error.
            Assert.Equal(1, Run(out string console, with_mono: false));
            Assert.DoesNotContain("Update Successful", console);
            Assert.Contains("Result:fail", Result());
        }

        [Fact]
        public void MissingDockFails()
        {
            Assert.Equal(6, Run(out string console, with_dock: false));
            Assert.Contains("The firmware has failed in the update process.", console);
            Assert.Contains("Error:STATUS_DEVICE_NOT_RECEGNIZED_ERROR", Result());
            Assert.Contains("Error Code:6", Result());
        }

        [Fact]
        public void MissingCommandProcessorFails()
        {
            // PATH is inherited unchanged, so the stubs folder is not on it.
            Assert.Equal(1, Run(out string console, with_cmd: false));
            Assert.Contains("check file path", console);
        }
    }
}
