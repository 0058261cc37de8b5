using System;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    /// <summary>
    /// The base of every erase algorithm. A class names its passes; the work of overwriting
    /// with them is done here, once for all algorithms.
    /// </summary>
    public abstract class csTerminationAlgotithm
    {
        /// <summary>
        /// A pass of a rubbish list is a byte[] pattern, repeated over the data, or this word:
        /// fresh random bytes.
        /// </summary>
        public const string RandomPass = "random";

        private const int bufferSize = 64 * 1024;

        private static readonly RNGCryptoServiceProvider randomGenerator = new RNGCryptoServiceProvider();

        /// <summary>
        /// Number of passes over the data.
        /// </summary>
        public abstract int numberPasses { get; }

        public abstract void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic);

        public abstract void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic);

        public abstract bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize);

        #region Общая работа для всех алгоритмов
        /// <summary>
        /// Makes a list of passes: each is RandomPass or bytes in hex separated by spaces ("92 49 24").
        /// </summary>
        protected static ArrayList Passes(params string[] passes)
        {
            ArrayList list = new ArrayList();
            foreach (string pass in passes)
            {
                if (pass == RandomPass)
                    list.Add(RandomPass);
                else
                    list.Add(Array.ConvertAll(pass.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), hex => Convert.ToByte(hex, 16)));
            }
            return list;
        }

        /// <summary>
        /// Overwrites the whole file once per pass, each pass flushed to the disk, then deletes it
        /// and counts it in usersDeleteStatictic under its lower-case extension.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void OverwriteAndDeleteFile(string FilePath, ArrayList passes, ref Hashtable usersDeleteStatictic)
        {
            using (FileStream stream = new FileStream(FilePath, FileMode.Open, FileAccess.Write, FileShare.None))
            {
                long length = stream.Length;
                foreach (object pass in passes)
                    WritePass(stream, pass, length);
            }
            File.Delete(FilePath);

            string extension = Path.GetExtension(FilePath).ToLower();
            object deleted = usersDeleteStatictic[extension];
            usersDeleteStatictic[extension] = (deleted == null ? 0 : (int)deleted) + 1;
        }

        /// <summary>
        /// Fills the drive's root with up to numberOfFiles rubbish files named by new GUIDs, each
        /// clustersInFile clusters long, until the drive is full; writes every pass over all of
        /// them, then deletes them. Rubbish files are not counted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void ShipRubbishToDrive(string driveName, ArrayList passes, int numberOfFiles, int clustersInFile)
        {
            if (passes.Count == 0)
                return;
            long fileLength = (long)clustersInFile * csPartitionOperations.getClusterSize(driveName);
            ArrayList rubbishFiles = new ArrayList();
            try
            {
                // the first pass creates the files; a file that can't be created or filled means the drive is full
                for (int i = 0; i < numberOfFiles; i++)
                {
                    string rubbishFile = Path.Combine(driveName, Guid.NewGuid().ToString());
                    try
                    {
                        using (FileStream stream = new FileStream(rubbishFile, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1))
                        {
                            rubbishFiles.Add(rubbishFile);
                            WritePass(stream, passes[0], fileLength);
                        }
                    }
                    catch (IOException)
                    {
                        break;
                    }
                }

                for (int pass = 1; pass < passes.Count; pass++)
                {
                    foreach (string rubbishFile in rubbishFiles)
                    {
                        using (FileStream stream = new FileStream(rubbishFile, FileMode.Open, FileAccess.Write, FileShare.None))
                            WritePass(stream, passes[pass], stream.Length);
                    }
                }
            }
            finally
            {
                foreach (string rubbishFile in rubbishFiles)
                    File.Delete(rubbishFile);
            }
        }

        /// <summary>
        /// Erases and deletes every file on the drive, in every folder, by this algorithm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void EraseEveryFile(string driveName, ref Hashtable usersDeleteStatictic)
        {
            foreach (string filePath in Directory.GetFiles(driveName, "*", SearchOption.AllDirectories))
                EraseAndDeleteFile(filePath, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Writes one pass over the first length bytes of the stream and flushes it to the disk.
        /// </summary>
        private static void WritePass(FileStream stream, object pass, long length)
        {
            byte[] pattern = pass as byte[];
            byte[] buffer = new byte[pattern == null ? bufferSize : bufferSize - bufferSize % pattern.Length];
            if (pattern != null)
            {
                for (int i = 0; i < buffer.Length; i++)
                    buffer[i] = pattern[i % pattern.Length];
            }

            stream.Position = 0;
            for (long written = 0; written < length; written += buffer.Length)
            {
                if (pattern == null)
                    randomGenerator.GetBytes(buffer);
                stream.Write(buffer, 0, (int)Math.Min(buffer.Length, length - written));
            }
            stream.Flush(true);
        }
        #endregion
    }
}
