/*
 * Installs one application's update inside the constructor: it opens a fresh report in the install
 * folder, reads every stored file row for the application's name, stops its service with net,
 * writes each file into the folder and starts the service again. A locked file is staged beside
 * itself as NAME.update and registered with MoveFileEx to replace the original at the next reboot.
 * Nothing throws out of the constructor; failures only set the public flags, which start false and
 * are never reset, and go to the report or to Log.txt. ConnetctionString must be set before
 * construction.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Npgsql;

namespace PrilaVo.corelib
{
    /// <summary>
    /// Installs an application's update from the database: all the work is done by the constructor,
    /// whose results are the public flags and the open report.
    /// </summary>
    public class csUpdater
    {
        /// <summary>
        /// Name selects the database rows and heads the report, ServiceName is passed to net stop
        /// and net start, and Path is the folder the report and the files go to.
        /// </summary>
        public class UpdatingApplication
        {
            public string Name;
            public string ServiceName;
            public string Net_ExternalID;
            public string Net_ParentID;
            /// <summary>
            /// The install folder.
            /// </summary>
            public string Path;
        }

        public static string ConnetctionString;

        /// <summary>
        /// Set when any file had to wait for a reboot to be replaced.
        /// </summary>
        public bool isNeedToRestarComp = false;
        /// <summary>
        /// Set when the report can't be opened or the rows can't be read; in both cases nothing has
        /// been written to the install folder.
        /// </summary>
        public bool IsFatalErrorOccured = false;
        /// <summary>
        /// Set for an empty update, a file not written, or a service that did not start; the
        /// remaining files are still written.
        /// </summary>
        public bool IsUpdationWithErrors = false;
        /// <summary>
        /// The report UpdateReport.txt in the application's folder, left open for the caller.
        /// </summary>
        public StreamWriter reportWriter = null;

        /// <summary>
        /// Combined they give 0x5: replace the target, but only when Windows restarts.
        /// </summary>
        private const uint MOVEFILE_REPLACE_EXISTING = 0x1;
        private const uint MOVEFILE_DELAY_UNTIL_REBOOT = 0x4;
        /// <summary>
        /// Compared with the low 16 bits of IOException.HResult: a sharing violation arrives as
        /// 0x80070020, and 0x80070020 &amp; 0xFFFF = 32.
        /// </summary>
        private const int ERROR_SHARING_VIOLATION = 32;
        private const int ERROR_LOCK_VIOLATION = 33;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, uint dwFlags);

        public csUpdater(UpdatingApplication updatingApp)
        {
            try
            {
                reportWriter = new StreamWriter(Path.Combine(updatingApp.Path, "UpdateReport.txt"));
            }
            catch (Exception ex)
            {
                IsFatalErrorOccured = true;
                csAssistantMethods.LogWriter("csUpdater", "Can't open the update report in " + updatingApp.Path, ex.Message);
                return;
            }
            reportWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " Update of " + updatingApp.Name);

            ArrayList updateFiles = new ArrayList();
            try
            {
                using (NpgsqlConnection connection = new NpgsqlConnection(ConnetctionString))
                using (NpgsqlCommand command = new NpgsqlCommand("SELECT file_name, file_data FROM application_update_files WHERE application_name = @application_name", connection))
                {
                    command.Parameters.AddWithValue("application_name", updatingApp.Name);
                    connection.Open();
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        // A NULL name or data makes GetString or the byte[] cast throw, which the
                        // catch below treats as fatal.
                        while (reader.Read())
                            updateFiles.Add(new DictionaryEntry(reader.GetString(0), (byte[])reader[1]));
                    }
                }
            }
            catch (Exception ex)
            {
                IsFatalErrorOccured = true;
                csAssistantMethods.LogWriter("csUpdater", "Can't read the update files of " + updatingApp.Name, ex.Message);
                reportWriter.WriteLine("Can't read the update files: " + ex.Message);
                return;
            }
            // No rows is an error but not a fatal one, and the service is neither stopped nor
            // started.
            if (updateFiles.Count == 0)
            {
                IsUpdationWithErrors = true;
                reportWriter.WriteLine("No update files.");
                return;
            }

            // The exit code of stop is not checked; if the service still runs, files it holds take
            // the reboot route in WriteUpdateFile.
            RunServiceCommand("stop", updatingApp.ServiceName);
            foreach (DictionaryEntry updateFile in updateFiles)
                WriteUpdateFile(Path.Combine(updatingApp.Path, (string)updateFile.Key), (byte[])updateFile.Value);
            // A -1 from RunServiceCommand, when net can't run at all, also counts as not started.
            if (RunServiceCommand("start", updatingApp.ServiceName) != 0)
            {
                IsUpdationWithErrors = true;
                reportWriter.WriteLine("The service " + updatingApp.ServiceName + " did not start.");
            }
        }

        /// <summary>
        /// Writes an update file; one in use is written beside it and replaces it at the next restart.
        /// </summary>
        private void WriteUpdateFile(string filePath, byte[] fileData)
        {
            try
            {
                try
                {
                    // opened before it is cut to size, so that a file in use is left whole
                    using (FileStream stream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        stream.Write(fileData, 0, fileData.Length);
                        // Cuts off the tail of a longer old file: a 10 000-byte file given 6 000
                        // new bytes still holds its old bytes 6 000 to 9 999 until this line.
                        stream.SetLength(fileData.Length);
                    }
                    reportWriter.WriteLine("Updated: " + filePath);
                }
                catch (IOException ex) when ((ex.HResult & 0xFFFF) == ERROR_SHARING_VIOLATION || (ex.HResult & 0xFFFF) == ERROR_LOCK_VIOLATION)
                {
                    File.WriteAllBytes(filePath + ".update", fileData);
                    // With DELAY_UNTIL_REBOOT the move is only recorded for the next start of
                    // Windows; a false return is rethrown as Win32Exception so the outer catch
                    // reports the file as not updated.
                    if (!MoveFileEx(filePath + ".update", filePath, MOVEFILE_REPLACE_EXISTING | MOVEFILE_DELAY_UNTIL_REBOOT))
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    isNeedToRestarComp = true;
                    reportWriter.WriteLine("In use, replaced at the restart: " + filePath);
                }
            }
            catch (Exception ex)
            {
                IsUpdationWithErrors = true;
                reportWriter.WriteLine("Not updated: " + filePath + ": " + ex.Message);
            }
        }

        /// <summary>
        /// net stop|start "serviceName"; returns its exit code, -1 when it can't run.
        /// </summary>
        private int RunServiceCommand(string command, string serviceName)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo("net", command + " \"" + serviceName + "\"");
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                using (Process net = Process.Start(startInfo))
                {
                    net.WaitForExit();
                    return net.ExitCode;
                }
            }
            catch (Exception ex)
            {
                // Goes to Log.txt only; the report learns of a failed start through the
                // constructor's check for a non-zero code, and of a failed stop not at all.
                csAssistantMethods.LogWriter("csUpdater", "net " + command + " \"" + serviceName + "\" failed", ex.Message);
                return -1;
            }
        }
    }
}
