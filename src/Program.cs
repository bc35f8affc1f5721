/*
 * Runs a firmware update of a USB-attached device's microcontroller. It unpacks an embedded
 * firmware image and a helper executable into a fresh temp folder, then runs the helper once per
 * update step. st_run_cmd runs each step through cmd.exe, echoes filtered output to the console,
 * appends the lines it reads to log.txt, and turns recognized output text into an st_status_t.
 * Main chains the steps through update_process: a stage runs only when the previous one has moved
 * update_process to its marker, so a failing step stops the chain and its status becomes the exit
 * code. The static Check_device flag, shared by Main and st_run_cmd, loosens error parsing while
 * Main polls the device, and every run appends a result record to MCU_update_result.txt.
 */
using System;
using QuadaFen.Properties;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Threading;
using System.ComponentModel;

namespace QuadaFen
{
    class Program
    {
        /// <summary>
        /// Base name only: Main appends a timestamp suffix before creating the folder. st_run_cmd
        /// then uses the result both as the shell's working directory and as text to hide from the
        /// console. GetTempPath ends with a separator, so this names an entry directly inside the
        /// temp folder.
        /// </summary>
        public static string working_path = System.IO.Path.GetTempPath() + "yyy";
        public static string LOG_INFO = "LOG.txt";
        /// <summary>
        /// Set to 1 only while polling the device after the power mode switch, so that "not
        /// recognized" and boot status errors during that window do not fail a single poll.
        /// </summary>
        public static int Check_device = 0;

        public static string TITLE = "FlashUtility_v1.0.9";

        /// <summary>
        /// Native error codes compared against Win32Exception.NativeErrorCode when starting the
        /// shell throws.
        /// </summary>
        public const int ERROR_FILE_NOT_FOUND = 2;
        public const int ERROR_ACCESS_DENIED = 5;

        /// <summary>
        /// Result of one helper run. Cast to int, it is also the process exit code and the number
        /// written to MCU_update_result.txt; 0 is the only success value.
        /// </summary>
        public enum st_status_t
        {
            STATUS_SUCCESS = 0,
            STATUS_UNDEFINE_ERROR = 1,
            STATUS_OPEN_BIN_FILE_ERROR = 2,
            STATUS_ARGUMENTS_NOT_MATCH_ERROR = 3,
            STATUS_ARGUMENTS_TOO_MANY_ERROR = 4,
            STATUS_ARGUMENTS_NULL_ERROR = 5,
            STATUS_DEVICE_NOT_RECEGNIZED_ERROR = 6,
            STATUS_DEVICE_MULTIPLE_RECEGNIZED_ERROR = 7,
            STATUS_DEVICE_UNDEFINE_ERROR = 8,
            STATUS_DEVICE_JUMP_BOOT_ERROR = 9,
            STATUS_DEVICE_GET_BOOT_STATUS_ERROR = 10,
            STATUS_DEVICE_ERASE_FLASH_ERROR = 11,
            STATUS_DEVICE_UPDATE_APP_ERROR = 12,
            STATUS_DEVICE_UPDATE_DUMMY_ERROR = 13,
            STATUS_DEVICE_UPDATE_BOOT_ERROR = 14,
            STATUS_DEVICE_REBOOT_ERROR = 15,

            STATUS_DEVICE_BOOT_64K_MODE_ERROR = 16,
            STATUS_DEVICE_BOOT_50K_MODE_ERROR = 17,

            STATUS_DEVICE_APP_64K_MODE_ERROR = 18,
            STATUS_DEVICE_APP_78K_MODE_ERROR = 19,
            STATUS_DEVICE_APP_DIFFERENT_VERSION = 20,
            STATUS_DEVICE_APP_LATEST_VERSION = 21,

            STATUS_DEVICE_PDO_96W_ERROR = 22,
            STATUS_DEVICE_PDO_120W_ERROR = 23
        };

        /// <summary>
        /// Main uses a subset of these as markers that gate which stage runs next, and a marker's
        /// name does not always match the step it enables. For example, PROCESS_DEVICE_REBOOT_2
        /// leads to the APP_ERASE command.
        /// </summary>
        public enum st_update_process_t
        {
            PROCESS_BOOT_MODE = 0,
            PROCESS_APP_MODE = 1,

            PROCESS_BOOT_JUMP = 2,

            PROCESS_DUMMY_ERASE = 3,
            PROCESS_DUMMY_UPDATE = 4,

            PROCESS_DEVICE_REBOOT_1 = 5,

            PROCESS_BOOT_ERASE = 6,
            PROCESS_BOOT_UPDATE = 7,

            PROCESS_DEVICE_REBOOT_2 = 8,

            PROCESS_APP_ERASE = 9,
            PROCESS_APP_UPDATE = 10,

            PROCESS_DEVICE_REBOOT_3 = 11,

            PROCESS_APP_78K_MODE = 12,

            PROCESS_PDO_96W = 13,
            PROCESS_PDO_120W = 14
        };

        /// <summary>
        /// Runs one helper command through cmd.exe and derives a status from its standard output.
        /// Every matching line overwrites ret_status, so the last recognized line wins. A run with
        /// no recognized line returns STATUS_SUCCESS. exe already ends with a space, so exe + cmd
        /// forms the command line directly.
        /// </summary>
        st_status_t st_run_cmd(string exe, string cmd)
        {
            st_status_t ret_status = st_status_t.STATUS_SUCCESS;

            Process cmdProcess = new Process();
            try
            {
                // Start the child process.
                cmdProcess.StartInfo.UseShellExecute = false;
                cmdProcess.StartInfo.CreateNoWindow = false;
                // The helper is given by bare file name, so the shell finds it only because the
                // working directory is the folder it was exported to.
                cmdProcess.StartInfo.WorkingDirectory = working_path;

                cmdProcess.StartInfo.RedirectStandardInput = true;
                cmdProcess.StartInfo.RedirectStandardOutput = true; 
                cmdProcess.StartInfo.RedirectStandardError = true;
                cmdProcess.StartInfo.FileName = "cmd.exe";
                cmdProcess.Start();

                // Sending exit after the command makes the shell end once the helper returns. That
                // lets the read loop below reach end of stream and WaitForExit return.
                cmdProcess.StandardInput.WriteLine(exe + cmd);
                cmdProcess.StandardInput.AutoFlush = true;
                cmdProcess.StandardInput.WriteLine("exit");

                //Display cmd window's information
                StreamReader outputReader = cmdProcess.StandardOutput;
                string strOutput = outputReader.ReadLine();
                // The relative path resolves against this process's current directory, not
                // working_path. Lines are appended there whether or not they are hidden, blank
                // ones included.
                using (StreamWriter writer = new StreamWriter("log.txt", true))
                {
                    while (!outputReader.EndOfStream)
                    {
                        writer.WriteLine(strOutput);

                        if (!string.IsNullOrEmpty(strOutput))
                        {
                            // hide_flag only decides the console echo; status detection below
                            // still runs on hidden lines.
                            bool hide_flag = false;

                            // Lines that show the temp folder path, such as the shell's echo of
                            // its prompt and command, stay off the console.
                            if (strOutput.Contains(working_path))
                            {
                                hide_flag = true;
                            }
                            if (strOutput.Contains("****"))
                            {
                                hide_flag = true;
                            }
                            if (strOutput.Contains("STM"))
                            {
                                hide_flag = true;
                            }
                            if (strOutput.Contains("Micro"))
                            {
                                hide_flag = true;
                            }

                            if (strOutput.Contains("Update Boot"))
                            {
                                hide_flag = true;
                                // The console gets this fixed text instead of the helper's full
                                // line.
                                Console.WriteLine("Update Boot");
                            }

                            if (strOutput.Contains("Update APP"))
                            {
                                hide_flag = true;
                            }
                            if (strOutput.Contains("out_report"))
                            {
                                hide_flag = true;
                            }
                            if (strOutput.Contains("STATUS_SUCCESS"))
                            {
                                hide_flag = true;
                            }
                            if (strOutput.Contains("Get Boot Status"))
                            {
                                hide_flag = true;
                            }
                            if (strOutput.Contains("get boot status"))
                            {
                                hide_flag = true;
                            }
                            if (strOutput.Contains("GET_BOOT_STATUS_ERROR"))
                            {
                                hide_flag = true;
                            }

                            // These hex patterns are checked before the generic error chain,
                            // whose broad version test below leaves them their status.
                            if (strOutput.Contains("0x1 0x9 0x55"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_BOOT_50K_MODE_ERROR;
                                hide_flag = true;
                            }
                            else if (strOutput.Contains("0x1 0x5 0x10"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_APP_64K_MODE_ERROR;
                                hide_flag = true;
                            }
                            else if (strOutput.Contains("get feature report"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_APP_64K_MODE_ERROR;
                                hide_flag = true;
                            }

                            if (strOutput.Contains("Set PDO 96w"))
                            {
                                hide_flag = true;
                            }
                            if (strOutput.Contains("Set PDO 120w"))
                            {
                                hide_flag = true;
                            }
                            // While polling, the helper's error code lines are kept off the
                            // console along with the masked statuses below.
                            if ((Check_device == 1) && (strOutput.Contains("Error Code:")))
                            {
                                hide_flag = true;
                            }

                            // Tests are substring matches taken in order, so within one line the
                            // first hit wins. For example, a line holding
                            // STATUS_DEVICE_UNDEFINE_ERROR also contains UNDEFINE_ERROR and yields
                            // STATUS_UNDEFINE_ERROR. This chain runs after the hex checks, so a
                            // hit here replaces a status they set on the same line.
                            if (strOutput.Contains("UNDEFINE_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_UNDEFINE_ERROR;
                            }
                            else if (strOutput.Contains("OPEN_BIN_FILE_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_OPEN_BIN_FILE_ERROR;

                            }
                            else if (strOutput.Contains("ARGUMENTS_NOT_MATCH_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_ARGUMENTS_NOT_MATCH_ERROR;
                            }
                            else if (strOutput.Contains("ARGUMENTS_TOO_MANY_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_ARGUMENTS_TOO_MANY_ERROR;
                            }
                            else if (strOutput.Contains("ARGUMENTS_NULL_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_ARGUMENTS_NULL_ERROR;
                            }
                            else if (strOutput.Contains("NOT_RECEGNIZED_ERROR"))
                            {
                                // While polling, a missing device leaves ret_status unchanged
                                // instead of failing that poll. The line still reaches the console
                                // unless a test above hid it.
                                if (Check_device != 1)
                                {
                                    ret_status = st_status_t.STATUS_DEVICE_NOT_RECEGNIZED_ERROR;
                                }
                            }
                            else if (strOutput.Contains("MULTIPLE_RECEGNIZED_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_MULTIPLE_RECEGNIZED_ERROR;
                            }
                            else if (strOutput.Contains("JUMP_BOOT_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_JUMP_BOOT_ERROR;

                            }
                            else if (strOutput.Contains("GET_BOOT_STATUS_ERROR"))
                            {
                                // Masked during polling for the same reason as the not-recognized
                                // case above.
                                if (Check_device != 1)
                                {
                                    ret_status = st_status_t.STATUS_DEVICE_GET_BOOT_STATUS_ERROR;
                                }
                            }
                            else if (strOutput.Contains("ERASE_FLASH_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_ERASE_FLASH_ERROR;
                            }
                            else if (strOutput.Contains("ERASE_COMMAND_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_ERASE_FLASH_ERROR;
                            }
                            else if (strOutput.Contains("UPDATE_APP_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_UPDATE_APP_ERROR;
                            }
                            else if (strOutput.Contains("UPDATE_DUMMY_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_UPDATE_DUMMY_ERROR;
                            }
                            else if (strOutput.Contains("UPDATE_BOOT_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_UPDATE_BOOT_ERROR;
                            }
                            else if (strOutput.Contains("REBOOT_ERROR"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_REBOOT_ERROR;
                            }
                            else if (strOutput.Contains("0x1 0x0 0x29"))
                            {
                                // Main takes this status as nothing to update; the line is hidden
                                // and Main prints its own message.
                                ret_status = st_status_t.STATUS_DEVICE_APP_LATEST_VERSION;
                                hide_flag = true;
                            }
                            else if (strOutput.Contains("PDO 96w setup failed"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_PDO_96W_ERROR;
                            }
                            else if (strOutput.Contains("PDO 120w setup failed"))
                            {
                                ret_status = st_status_t.STATUS_DEVICE_PDO_120W_ERROR;
                            }
                            else if (strOutput.Contains("0x1 0x") && !strOutput.Contains("0x1 0x9 0x55") && !strOutput.Contains("0x1 0x5 0x10"))
                            {
                                // Any other line with this hex prefix counts as a different
                                // version, which Main takes as the cue to start the update. A line
                                // with 0x1 0x0 0x29 never reaches here because the branch above
                                // matched first.
                                ret_status = st_status_t.STATUS_DEVICE_APP_DIFFERENT_VERSION;
                                hide_flag = true;
                            }

                            // Only non-empty lines that no test marked are echoed.
                            if (!hide_flag)
                            {
                                Console.WriteLine(strOutput);
                            }
                        }
                        strOutput = outputReader.ReadLine();
                    }
                }
                outputReader.Close();

                cmdProcess.WaitForExit();
                cmdProcess.Close();
            }
            catch (Win32Exception ex)
            {
                // Only these two native codes print a hint and set a failure status. A
                // Win32Exception with another code is caught and the status reached so far is
                // returned.
                if (ex.NativeErrorCode == ERROR_FILE_NOT_FOUND)
                {
                    Console.WriteLine(ex.Message + ". check file path.");
                    ret_status = st_status_t.STATUS_UNDEFINE_ERROR;
                }
                else if (ex.NativeErrorCode == ERROR_ACCESS_DENIED)
                {
                    Console.WriteLine(ex.Message + ". no permission.");
                    ret_status = st_status_t.STATUS_UNDEFINE_ERROR;
                }
            }

            return (ret_status);
        }

        /// <summary>
        /// Writes the embedded firmware image and helper executable into export_path, skipping any
        /// file that already exists. Every exception is swallowed, so the caller is not told when a
        /// write fails.
        /// </summary>
        public static void st_export_files(string export_path)
        {
            try
            {
                if (!File.Exists(export_path + "\\MCU_FW.bin"))
                {
                    File.WriteAllBytes(export_path + "\\MCU_FW.bin", Resources.MCU_FW);
                }

                if (!File.Exists(export_path + "\\STFlashutil.exe"))
                {
                    File.WriteAllBytes(export_path + "\\STFlashutil.exe", Resources.STFlashutil);
                }
            }
            catch
            {

            }
        }

        public static void Log(string logMessage, TextWriter w)
        {
            w.WriteLine(logMessage);
        }

        /// <summary>
        /// Writes the message line, then a second line with the local time and date in the current
        /// culture's long formats.
        /// </summary>
        public static void Log_timestamp(string logMessage, TextWriter w)
        {
            w.WriteLine(logMessage);
            w.WriteLine(DateTime.Now.ToLongTimeString() + " " + DateTime.Now.ToLongDateString());
        }

        #region st_main
        /// <summary>
        /// Prepares a unique work folder, runs the update stages in a fixed order and returns the
        /// final st_status_t as the exit code. ret always holds the status of the last helper step
        /// run, and update_process decides which later blocks execute. The order of the if blocks
        /// is therefore the order of the update.
        /// </summary>
        static int Main(string[] args)
        {
            Console.Title = TITLE;
            Console.Write("\n\nWARNING: Please do not remove USB connection of SimPro Dock 2 to avoid updating failure or malfunction!\n\n");  // 警告 : 請勿移除 SimPro Dock 2 之 USB 連線，以避免更新失敗。

            // Suffix is month-day, then hour-minute-second, then the millisecond without padding.
            // For example, 42 ms appends 42 rather than 042. Two runs in the same second can still
            // differ through this part.
            working_path = working_path + "_" + DateTime.Now.ToString("MMdd-HHmmss") + DateTime.Now.Millisecond.ToString();
            if (!Directory.Exists(working_path))
            {
                Directory.CreateDirectory(working_path);
            }
            st_export_files(working_path);
            // Cleared before any helper run so the first status query reports every error.
            Check_device = 0;

            Program program = new Program();
            string cmd;
            // The trailing space separates the executable from the command word st_run_cmd
            // appends.
            string exe = "STFlashutil.exe ";
            st_status_t ret = st_status_t.STATUS_SUCCESS;
            st_update_process_t update_process = st_update_process_t.PROCESS_BOOT_MODE;

            #region //Get boot status
            cmd = "BOOT_STATUS";            //STFlashutil.exe BOOT_STATUS
            // This first query decides the whole path taken below.
            ret = program.st_run_cmd(exe, cmd);
            #endregion

            Console.WriteLine("*****************************************************");
            Console.WriteLine("BRIVERIA SimPro Dock 2 MCU Firmware Update Process");
            Console.WriteLine("*****************************************************");
           
                
                // Branches on the first BOOT_STATUS result. A different version starts the power
                // mode switch. No response is treated as already being in the bootloader, so the
                // run skips straight to the erase stage. An answer without any status fails.
                if (update_process == st_update_process_t.PROCESS_BOOT_MODE)
                    {
                    // Here update_process stays at PROCESS_BOOT_MODE, so no stage below runs and
                    // ret stays STATUS_DEVICE_APP_LATEST_VERSION. The run is logged as a fail with
                    // code 21 and exits with 21, but the failure message is not printed.
                    if (ret == st_status_t.STATUS_DEVICE_APP_LATEST_VERSION)
                    {
                        Console.WriteLine("\nMCU firmware is the latest version.\n");
                    }
                    else
                    {
                        // Any other error from the first query is left as is with update_process
                        // at PROCESS_BOOT_MODE. For example,
                        // STATUS_DEVICE_MULTIPLE_RECEGNIZED_ERROR skips every stage and ends the
                        // run with exit code 7.
                        if (ret == st_status_t.STATUS_DEVICE_APP_DIFFERENT_VERSION)
                        {
                            update_process = st_update_process_t.PROCESS_PDO_96W;
                        }
                        else if (ret == st_status_t.STATUS_DEVICE_GET_BOOT_STATUS_ERROR)     //no response
                        {
                            update_process = st_update_process_t.PROCESS_DEVICE_REBOOT_2;
                            ret = st_status_t.STATUS_SUCCESS;
                        }
                        else if (ret == st_status_t.STATUS_SUCCESS)     //no status at all
                        {
                            // Turned into a failure because a success status here would skip every
                            // stage yet still report Update Successful.
                            ret = st_status_t.STATUS_UNDEFINE_ERROR;
                        }

                    }
                }
            
                    if (update_process == st_update_process_t.PROCESS_PDO_96W)
                    {
                        cmd = "PDO_96W";   //STFlashutil.exe PDO_96W
                        ret = program.st_run_cmd(exe, cmd);

                        Console.WriteLine("Enter Update Mode");  //進入更新模式
                        // The message prints whatever the power mode command returned, and a 100
                        // ms pause follows before polling.
                        System.Threading.Thread.Sleep(100);
                        
                        // If the power mode command fails, update_process stays at
                        // PROCESS_PDO_96W, no later block matches it, and its status becomes the
                        // exit code.
                        if (ret == st_status_t.STATUS_SUCCESS)
                        {
                            Check_device = 1;
                                // Polls up to 15 times, one second apart, which is about 15
                                // seconds plus helper run time. It stops once a query reports a
                                // different version, showing the device answers again. Otherwise
                                // the last poll's status stays in ret, for example
                                // STATUS_DEVICE_APP_64K_MODE_ERROR.
                                for (int i = 0; i < 15; i++)
                                {
                                    cmd = "BOOT_STATUS_SP";    //STFlashutil.exe BOOT_STATUS_SP

                                    ret = program.st_run_cmd(exe, cmd);

                                    if (ret == st_status_t.STATUS_DEVICE_APP_DIFFERENT_VERSION)
                                    {
                                        update_process = st_update_process_t.PROCESS_APP_MODE;
                                        ret = st_status_t.STATUS_SUCCESS;
                                        break;
                                    }
                                    System.Threading.Thread.Sleep(1000);
                                }
                            // No poll found the device, yet its masked errors leave ret at success.
                            if (update_process != st_update_process_t.PROCESS_APP_MODE && ret == st_status_t.STATUS_SUCCESS)
                            {
                                ret = st_status_t.STATUS_DEVICE_NOT_RECEGNIZED_ERROR;
                            }
                            // Cleared so the later stages see every error again.
                            Check_device = 0;
                        }

                    }

            if (update_process == st_update_process_t.PROCESS_APP_MODE)
            {
                //JUMP_BOOT
                cmd = "BOOT_JUMP";   //STFlashutil.exe BOOT_JUMP
                // Reached only after polling found the device.
                ret = program.st_run_cmd(exe, cmd);
                // Each stage pauses one second after its helper run before the next command.
                System.Threading.Thread.Sleep(1000);

                if (ret == st_status_t.STATUS_SUCCESS)
                {
                    update_process = st_update_process_t.PROCESS_DEVICE_REBOOT_2;
                }
            }

            // Reached either after a successful jump or directly from a first query that got no
            // response.
            if (update_process == st_update_process_t.PROCESS_DEVICE_REBOOT_2)
            {
                #region //Erase APP 128kb
                cmd = "APP_ERASE"; //STFlashutil.exe APP_ERASE
                ret = program.st_run_cmd(exe, cmd);
                System.Threading.Thread.Sleep(1000);

                if (ret == st_status_t.STATUS_SUCCESS)
                {
                    update_process = st_update_process_t.PROCESS_APP_ERASE;
                }
                #endregion
            }

            if (update_process == st_update_process_t.PROCESS_APP_ERASE)
            {

                #region //Update APP 128 kb
                cmd = "APP_UPDATE";
                // Printed here because st_run_cmd hides helper lines containing this text.
                Console.WriteLine("Update APP");
                ret = program.st_run_cmd(exe, cmd);
                System.Threading.Thread.Sleep(1000);

                if (ret == st_status_t.STATUS_SUCCESS)
                {
                    update_process = st_update_process_t.PROCESS_APP_UPDATE;
                }
                #endregion
            }

            if (update_process == st_update_process_t.PROCESS_APP_UPDATE)
            {

                #region //Reboot deivce
                // The device reboot is the last helper step; its status is what reaches the result
                // below on a full run.
                cmd = "DEVICE_REBOOT";
                ret = program.st_run_cmd(exe, cmd);
                System.Threading.Thread.Sleep(1000);

                if (ret == st_status_t.STATUS_SUCCESS)
                {
                    update_process = st_update_process_t.PROCESS_DEVICE_REBOOT_3;
                }
                #endregion
            }



            // The outcome depends on ret alone, which holds the status of the last helper step
            // that ran.
            if (ret == st_status_t.STATUS_SUCCESS)
            {
                Console.WriteLine("\nUpdate Successful\n");

                // Appended in the current directory, not the work folder. Each run adds an empty
                // line, a time and date line, and the result lines.
                using (StreamWriter writer = File.AppendText("MCU_update_result.txt"))
                {
                    Program.Log_timestamp("", writer);
                    Program.Log("Result:Success", writer);
                }
            }
            else
            {
                // Already being up to date is logged as a fail below, but without the retry
                // message.
                if (ret != st_status_t.STATUS_DEVICE_APP_LATEST_VERSION)
                {
                    Console.WriteLine("\nThe firmware has failed in the update process. Please try again.\n");
                }

                using (StreamWriter writer = File.AppendText("MCU_update_result.txt"))
                {
                    Program.Log_timestamp("", writer);
                    Program.Log("Result:fail", writer);
                    Program.Log("Error:" + ret.ToString(), writer);
                    // Records both the enum name and its number, for example
                    // STATUS_DEVICE_REBOOT_ERROR and 15.
                    Program.Log("Error Code:" + ((int)ret).ToString(), writer);
                }
            }

            Console.WriteLine("*****************************************************");
            Console.WriteLine("BRIVERIA SimPro Dock 2 MCU Firmware Update Process End ");
            Console.WriteLine("*****************************************************");
            // Pauses three seconds before returning.
            System.Threading.Thread.Sleep(3000);

            
            // 0 on success; otherwise the failing st_status_t value, including 21 when the
            // firmware is already the latest.
            return ((int)ret);
        }
        #endregion
    }
}
