/*
 * Checks the erase algorithms through their public jobs and the shared work in
 * csTerminationAlgotithm: what bytes a file holds after the last pass, that files and rubbish are
 * gone, and how deletions are counted per extension. A hard link taken before erasing lets a test
 * read a file's data after deletion, and a small loop-mounted drive lets the free-space test
 * search the raw image for old bytes. The pass rules are checked on Gutmann's list, on a
 * three-byte pattern and on random passes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections;
using PrilaVo.corelib;
using Xunit;

namespace PrilaVo.Tests
{
    public class EraseTests
    {
        static byte[] RandomBytes(int count)
        {
            byte[] bytes = new byte[count];
            new Random().NextBytes(bytes);
            return bytes;
        }

        [Fact]
        public void A_file_is_overwritten_by_every_pass_then_deleted_and_counted()
        {
            string folder = TestFolders.NewFolder();
            string filePath = Path.Combine(folder, "Secret.TXT");
            File.WriteAllBytes(filePath, RandomBytes(100000));
            string link = TestFolders.LinkTo(filePath);
            Hashtable usersDeleteStatictic = new Hashtable();

            csGerman_VSITR algorithm = new csGerman_VSITR();
            algorithm.EraseAndDeleteFile(filePath, ref usersDeleteStatictic);
            // A missing file is expected to be passed over without an exception and without being
            // counted.
            algorithm.EraseAndDeleteFile(Path.Combine(folder, "missing.txt"), ref usersDeleteStatictic);

            Assert.False(File.Exists(filePath));
            // German VSITR's last pass must leave 0xAA in every one of the 100 000 bytes.
            Assert.Equal(Enumerable.Repeat((byte)0xAA, 100000), File.ReadAllBytes(link));
            // Secret.TXT is counted under ".txt", the lower-cased extension.
            Assert.Equal(1, usersDeleteStatictic[".txt"]);
            Assert.Single(usersDeleteStatictic.Keys);
        }

        [Fact]
        public void Wiping_free_space_overwrites_deleted_data_and_leaves_no_rubbish()
        {
            using (SmallDrive drive = new SmallDrive())
            {
                byte[] secret = RandomBytes(64 * 1024);
                using (FileStream stream = new FileStream(Path.Combine(drive.Folder, "deleted.bin"), FileMode.CreateNew))
                {
                    stream.Write(secret, 0, secret.Length);
                    stream.Flush(true);
                }
                File.Delete(Path.Combine(drive.Folder, "deleted.bin"));
                // sync writes the deleted file's blocks out, so the next line can prove the secret
                // is on the image before the wipe.
                TestFolders.Run("sync", "");
                Assert.True(drive.ImageContains(secret.Take(64).ToArray()));
                Hashtable usersDeleteStatictic = new Hashtable();

                new csUS_Air_Force_5020().WipeDriveFreeSpace(drive.Folder, ref usersDeleteStatictic);

                // Only the file system's own lost+found may remain: the deleted file is gone and
                // no rubbish file survives.
                Assert.Equal(new[] { "lost+found" }, Directory.GetFileSystemEntries(drive.Folder).Select(Path.GetFileName));
                Assert.Empty(usersDeleteStatictic);
                // Unmounting writes everything out to the image before it is searched.
                drive.Unmount();
                // The first 64 bytes of each 4 KiB block are searched: 64 KiB gives 16 blocks, 0
                // to 15.
                for (int block = 0; block < secret.Length; block += 4096)
                    Assert.False(drive.ImageContains(secret.Skip(block).Take(64).ToArray()), "block " + block / 4096 + " of the deleted file is left");
            }
        }

        [Fact]
        public void Wiping_a_drive_erases_every_file_in_every_folder_and_counts_them()
        {
            using (SmallDrive drive = new SmallDrive())
            {
                Directory.CreateDirectory(Path.Combine(drive.Folder, "docs", "old"));
                foreach (string file in new[] { "a.txt", "B.TXT", "docs/c.doc", "docs/old/readme" })
                    File.WriteAllBytes(Path.Combine(drive.Folder, file), RandomBytes(5000));
                Hashtable usersDeleteStatictic = new Hashtable();

                Assert.True(new NcscTg025Eraser().WipeDrive(drive.Folder + " ", ref usersDeleteStatictic, new DriveInfo(drive.Folder).TotalSize));

                Assert.Empty(Directory.GetFiles(drive.Folder, "*", SearchOption.AllDirectories));
                // a.txt and B.TXT both count under ".txt", and readme, with no extension, counts
                // under the empty key.
                Assert.Equal(2, usersDeleteStatictic[".txt"]);
                Assert.Equal(1, usersDeleteStatictic[".doc"]);
                Assert.Equal(1, usersDeleteStatictic[""]);
            }
        }

        #region The rules of passes
        [Fact]
        public void Gutmann_has_its_35_passes_once()
        {
            csGutmann_algorithm gutmann = new csGutmann_algorithm();
            Hashtable usersDeleteStatictic = new Hashtable();
            // Erasing twice shows that a second initialization does not lengthen the list.
            for (int i = 0; i < 2; i++)
            {
                string filePath = Path.Combine(TestFolders.NewFolder(), "file.bin");
                File.WriteAllBytes(filePath, RandomBytes(100));
                gutmann.EraseAndDeleteFile(filePath, ref usersDeleteStatictic);
            }

            ArrayList passes = (ArrayList)typeof(csGutmann_algorithm).GetField("Gutmann_algorithm_rubbishList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string[] random4 = Enumerable.Repeat(csTerminationAlgotithm.RandomPass, 4).ToArray();
            // 4 random, 55, AA, 3 three-byte patterns, the 16 bytes 00, 11 … FF (i × 0x11), 6
            // three-byte patterns and 4 random: 4 + 5 + 16 + 6 + 4 = 35.
            string[] expected = random4.Concat(new[] { "55", "AA", "92-49-24", "49-24-92", "24-92-49" })
                .Concat(Enumerable.Range(0, 16).Select(i => (i * 0x11).ToString("X2")))
                .Concat(new[] { "92-49-24", "49-24-92", "24-92-49", "6D-B6-DB", "B6-DB-6D", "DB-6D-B6" }).Concat(random4).ToArray();
            // Byte passes compare as BitConverter text, so the bytes 92 49 24 read as 92-49-24.
            Assert.Equal(expected, passes.Cast<object>().Select(pass => pass as string ?? BitConverter.ToString((byte[])pass)));
            Assert.Equal(35, gutmann.numberPasses);
            Assert.Equal(2, usersDeleteStatictic[".bin"]);
        }

        // Reaches the shared work of the algorithms with a pass of its own.
        class PatternEraser : csTerminationAlgotithm
        {
            public override int numberPasses { get { return 1; } }
            /// <summary>
            /// Passes("92 49 24") parses the hex into the bytes 0x92, 0x49, 0x24.
            /// </summary>
            public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic) { OverwriteAndDeleteFile(filePath, Passes("92 49 24"), ref usersDeleteStatictic); }
            public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic) { throw new NotSupportedException(); }
            public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize) { throw new NotSupportedException(); }
        }

        [Fact]
        public void A_multi_byte_pattern_runs_on_over_the_whole_file()
        {
            string filePath = Path.Combine(TestFolders.NewFolder(), "file.bin");
            // 200 001 bytes is a multiple neither of 3 nor of the write buffer, so both seams are
            // tested.
            File.WriteAllBytes(filePath, RandomBytes(200001));
            string link = TestFolders.LinkTo(filePath);
            Hashtable usersDeleteStatictic = new Hashtable();

            new PatternEraser().EraseAndDeleteFile(filePath, ref usersDeleteStatictic);

            byte[] pattern = { 0x92, 0x49, 0x24 };
            // WritePass trims its 65 536-byte buffer to 65 535, a multiple of 3, so byte i is
            // pattern[i % 3] across buffer ends: 200 001 = 3 × 65 535 + 3 396.
            Assert.Equal(Enumerable.Range(0, 200001).Select(i => pattern[i % 3]), File.ReadAllBytes(link));
        }

        [Fact]
        public void A_random_pass_writes_fresh_bytes()
        {
            string folder = TestFolders.NewFolder();
            byte[] original = new byte[2 * 65536];
            string[] links = new string[2];
            for (int i = 0; i < 2; i++)
            {
                string filePath = Path.Combine(folder, i + ".dat");
                File.WriteAllBytes(filePath, original);
                links[i] = TestFolders.LinkTo(filePath);
                Hashtable usersDeleteStatictic = new Hashtable();
                new csUS_Air_Force_5020().EraseAndDeleteFile(filePath, ref usersDeleteStatictic);
            }

            byte[] first = File.ReadAllBytes(links[0]), second = File.ReadAllBytes(links[1]);
            // More than 200 distinct values rules out a short repeated pattern as the last pass.
            Assert.True(first.Distinct().Count() > 200);
            // The two 64 KiB halves differ because the buffer is refilled before each write.
            Assert.NotEqual(first.Take(65536), first.Skip(65536));
            // Two runs give different bytes, so the random passes are not repeated.
            Assert.NotEqual(first, second);
        }
        #endregion
    }
}
