/*
 * Test helpers for Linux: unique temporary folders, hard links, external commands that must
 * succeed, and a small ext4 drive built by a repository script, mounted on a folder and searched
 * byte by byte in its image file. A SmallDrive lives in a folder of its own, which Dispose deletes
 * together with the image beside the mount point.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using Xunit;

// The erasers share static rubbish lists and a drive: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrilaVo.Tests
{
    static class TestFolders
    {
        public static string NewFolder(string name = "")
        {
            // A fresh GUID folder per call; name adds a subfolder, as "drive" does for SmallDrive.
            string folder = Path.Combine(Path.GetTempPath(), "prilavo-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        // A hard link made beforehand keeps the file's data, as the last pass left it.
        public static string LinkTo(string filePath)
        {
            string link = filePath + ".link";
            Run("ln", "\"" + filePath + "\" \"" + link + "\"");
            return link;
        }

        public static string Run(string fileName, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            using (Process process = Process.Start(startInfo))
            {
                // Output is read before WaitForExit, so a full pipe can't stall the process.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A non-zero exit fails the test and shows the command and its output.
                Assert.True(process.ExitCode == 0, fileName + " " + arguments + ": " + output);
                return output;
            }
        }

        public static string RepoFile(string path)
        {
            DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries to the folder that holds PrilaVo.sln.
            while (!File.Exists(Path.Combine(folder.FullName, "PrilaVo.sln")))
                folder = folder.Parent;
            return Path.Combine(folder.FullName, path);
        }
    }

    /// <summary>
    /// A small ext4 drive on a loop-mounted image (stubs/drive.sh).
    /// </summary>
    sealed class SmallDrive : IDisposable
    {
        public readonly string Folder = TestFolders.NewFolder("drive");
        private readonly string image;
        /// <summary>
        /// Lets a test unmount early without Dispose unmounting a second time.
        /// </summary>
        private bool isMounted;

        public SmallDrive()
        {
            image = Folder + ".img";
            TestFolders.Run("bash", TestFolders.RepoFile("stubs/drive.sh") + " " + image + " " + Folder);
            isMounted = true;
        }

        public void Unmount()
        {
            TestFolders.Run("umount", Folder);
            isMounted = false;
        }

        public bool ImageContains(byte[] data)
        {
            // Latin-1 maps each byte to one char and back, so a substring match is a byte match.
            Encoding latin1 = Encoding.GetEncoding(28591);
            return latin1.GetString(File.ReadAllBytes(image)).Contains(latin1.GetString(data));
        }

        public void Dispose()
        {
            if (isMounted)
                Unmount();
            // Deletes the GUID folder, which takes the image and the mount folder with it.
            Directory.Delete(Path.GetDirectoryName(Folder), true);
        }
    }
}
