// Stand-in for the maker's flasher STFlashutil.exe and the dock that it drives over USB, so that
// QuadaFen can run here. The dock is the folder named by DOCK_DIR: its file "mode" holds app or
// boot (absent means app) and app.bin is the application image that the dock runs. A dock that
// holds a file "unplug" drops off for good at the power mode switch: its folder is removed.
using System;
using System.IO;

namespace STFlashutil
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("ARGUMENTS_NULL_ERROR");
                return;
            }
            if (args.Length > 1)
            {
                Console.WriteLine("ARGUMENTS_TOO_MANY_ERROR");
                return;
            }

            // No folder means no dock is attached.
            string dock = Environment.GetEnvironmentVariable("DOCK_DIR");
            if (string.IsNullOrEmpty(dock) || !Directory.Exists(dock))
            {
                Console.WriteLine("NOT_RECEGNIZED_ERROR");
                return;
            }
            string mode_file = Path.Combine(dock, "mode");
            string app_file = Path.Combine(dock, "app.bin");
            bool boot = File.Exists(mode_file) && File.ReadAllText(mode_file).Trim() == "boot";

            switch (args[0])
            {
                case "BOOT_STATUS":
                case "BOOT_STATUS_SP":
                    if (boot)
                    {
                        // The bootloader gives no version report.
                        Console.WriteLine("GET_BOOT_STATUS_ERROR");
                        return;
                    }
                    byte[] app = File.ReadAllBytes(app_file);
                    Console.WriteLine("0x1 0x" + app[0].ToString("x") + " 0x" + app[1].ToString("x"));
                    break;
                case "PDO_96W":
                    if (File.Exists(Path.Combine(dock, "unplug")))
                    {
                        Directory.Delete(dock, true);
                    }
                    Console.WriteLine("Set PDO 96w");
                    break;
                case "BOOT_JUMP":
                    if (boot)
                    {
                        Console.WriteLine("JUMP_BOOT_ERROR");
                        return;
                    }
                    File.WriteAllText(mode_file, "boot");
                    break;
                case "APP_ERASE":
                    if (!boot)
                    {
                        Console.WriteLine("ERASE_FLASH_ERROR");
                        return;
                    }
                    File.Delete(app_file);
                    break;
                case "APP_UPDATE":
                    if (!boot)
                    {
                        Console.WriteLine("UPDATE_APP_ERROR");
                        return;
                    }
                    if (!File.Exists("MCU_FW.bin"))
                    {
                        Console.WriteLine("OPEN_BIN_FILE_ERROR");
                        return;
                    }
                    File.Copy("MCU_FW.bin", app_file, true);
                    break;
                case "DEVICE_REBOOT":
                    if (!boot)
                    {
                        Console.WriteLine("REBOOT_ERROR");
                        return;
                    }
                    File.WriteAllText(mode_file, "app");
                    break;
                default:
                    Console.WriteLine("ARGUMENTS_NOT_MATCH_ERROR");
                    return;
            }
            Console.WriteLine("STATUS_SUCCESS");
        }
    }
}
