/*
 * Runs UpdateManager.exe under mono against a PostgreSQL database, then checks the files it
 * changed, its report and log, and the rows it wrote to server_messages. Each test instance has
 * its own random application name, external ID and parent ID, so the rows a test adds to
 * application_update_files or reads from server_messages are its own. A test adds update files
 * with AddUpdateFile, runs the program with six space-separated arguments, and compares
 * MessagesSent with the row that ResultMessage builds. The last test builds a csUpdater in-process
 * while one of the files is held open.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Npgsql;
using PrilaVo.corelib;
using Xunit;

namespace PrilaVo.Tests
{
    public class UpdateManagerTests
    {
        // The database that the README's test command makes.
        static readonly string connectionString = Environment.GetEnvironmentVariable("PRILAVO_DB") ?? "Host=localhost;Database=prilavo;Username=prilavo;Password=prilavo";
        /// <summary>
        /// Expected next to the test assembly, and started through mono rather than directly.
        /// </summary>
        static readonly string updateManager = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateManager.exe");
        /// <summary>
        /// xUnit makes a new instance for each test, so these three keys are fresh in every test.
        /// </summary>
        readonly string applicationName = "App-" + Guid.NewGuid().ToString("N");
        readonly string externalID = Guid.NewGuid().ToString("N");
        readonly string parentID = Guid.NewGuid().ToString("N");

        /// <summary>
        /// Stores one update file under this test's application name, with the text as UTF-8 bytes;
        /// each call opens and closes its own connection.
        /// </summary>
        void AddUpdateFile(string fileName, string fileData)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand command = new NpgsqlCommand("INSERT INTO application_update_files (application_name, file_name, file_data) VALUES (@application_name, @file_name, @file_data)", connection))
            {
                command.Parameters.AddWithValue("application_name", applicationName);
                command.Parameters.AddWithValue("file_name", fileName);
                command.Parameters.AddWithValue("file_data", Encoding.UTF8.GetBytes(fileData));
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        // The messages that this client sent: their receiver, type and text.
        string[] MessagesSent()
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand command = new NpgsqlCommand("SELECT receiver_id || ' ' || message_type || ' ' || message_text FROM server_messages WHERE sender_id = @sender_id", connection))
            {
                command.Parameters.AddWithValue("sender_id", externalID);
                connection.Open();
                // Range up to int.MaxValue with TakeWhile keeps reading until Read returns false,
                // and Select runs right after each successful Read, so GetString sees the current
                // row; no rows gives an empty array.
                using (NpgsqlDataReader reader = command.ExecuteReader())
                    return Enumerable.Range(0, int.MaxValue).TakeWhile(i => reader.Read()).Select(i => reader.GetString(0)).ToArray();
            }
        }

        /// <summary>
        /// Builds the exact row that MessagesSent should return: receiver is the parent ID, type is
        /// 11, and the text is encrypted by EncryptMsg; for result 0 and external ID abc the text
        /// before encryption is EDTClientTakeUpdateApplication|abc|0|.
        /// </summary>
        string ResultMessage(int result)
        {
            string msg = "EDTClientTakeUpdateApplication|" + externalID + "|" + result + "|";
            return parentID + " 11 " + csAssistantMethods.EncryptMsg(ref msg);
        }

        static void RunUpdateManager(string arguments)
        {
            // Only the program path is quoted; the arguments are passed as they stand, so spaces
            // in them split arguments.
            TestFolders.Run("mono", "\"" + updateManager + "\" " + arguments);
        }

        [Fact]
        public void An_update_of_two_files_replaces_both_and_reports_success_to_the_parent()
        {
            string folder = TestFolders.NewFolder("My App");
            File.WriteAllText(Path.Combine(folder, "App.exe"), "old program");
            File.WriteAllText(Path.Combine(folder, "App.dll"), "old library");
            AddUpdateFile("App.exe", "new program");
            AddUpdateFile("App.dll", "new library");

            // the folder's space splits it in two arguments, as a command line does
            RunUpdateManager(connectionString.Replace(' ', csAssistantMethods.separator) + " " + applicationName + " AppService " + externalID + " " + parentID + " " + folder);

            // Spaces in the connection string were swapped for csAssistantMethods.separator so it
            // stays one argument; both files must be overwritten, the report's last line must show
            // success, and exactly one message with result 0 must be sent.
            Assert.Equal("new program", File.ReadAllText(Path.Combine(folder, "App.exe")));
            Assert.Equal("new library", File.ReadAllText(Path.Combine(folder, "App.dll")));
            Assert.Equal("Completed: successfully.", File.ReadAllLines(Path.Combine(folder, "UpdateReport.txt")).Last());
            Assert.Equal(new[] { ResultMessage(0) }, MessagesSent());
        }

        [Fact]
        public void A_folder_that_does_not_exist_sends_result_with_errors()
        {
            AddUpdateFile("App.exe", "new program");

            // The last argument is a random temp path that is never created.
            RunUpdateManager(connectionString + " " + applicationName + " AppService " + externalID + " " + parentID + " " + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));

            // Result 1 is what this run with errors must send to the parent.
            Assert.Equal(new[] { ResultMessage(1) }, MessagesSent());
        }

        [Fact]
        public void Fewer_than_six_arguments_are_logged_and_send_nothing()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt");
            // Log.txt may hold lines from earlier runs, so only the text added after this length
            // is searched.
            long logLength = File.Exists(log) ? new FileInfo(log).Length : 0;

            // Five arguments: the folder is left out.
            RunUpdateManager(connectionString + " " + applicationName + " AppService " + externalID + " " + parentID);

            Assert.Contains("Not enough args", File.ReadAllText(log).Substring((int)logLength));
            Assert.Empty(MessagesSent());
        }

        [Fact]
        public void A_file_in_use_is_replaced_at_the_restart()
        {
            string folder = TestFolders.NewFolder();
            string filePath = Path.Combine(folder, "App.exe");
            File.WriteAllText(filePath, "old program");
            AddUpdateFile("App.exe", "new program");
            // Set on the static field before the updater is constructed.
            csUpdater.ConnetctionString = connectionString;
            csUpdater.UpdatingApplication updatingApp = new csUpdater.UpdatingApplication();
            updatingApp.Name = applicationName;
            updatingApp.ServiceName = "AppService";
            updatingApp.Path = folder;

            csUpdater updater;
            // The file is opened with FileShare.None only while the constructor runs, so the
            // updater finds it locked.
            using (new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                updater = new csUpdater(updatingApp);
            updater.reportWriter.Close();

            // The locked file must lead to a restart request, not to an error, and the old content
            // stays in place.
            Assert.True(updater.isNeedToRestarComp);
            Assert.False(updater.IsUpdationWithErrors || updater.IsFatalErrorOccured);
            Assert.Equal("old program", File.ReadAllText(filePath));
            // the restart carries out the pending replacement that MoveFileEx kept
            string[] pending = File.ReadAllLines("/tmp/PendingFileRenameOperations").Last(line => line.EndsWith("\t" + filePath)).Split('\t');
            // Each pending line holds the source and target paths separated by a tab; the last one
            // for this target is copied over it, as the restart would do.
            File.Copy(pending[0], pending[1], true);
            Assert.Equal("new program", File.ReadAllText(filePath));
        }
    }
}
