using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    /// <summary>
    /// Unlike most of its siblings, this class is not partial and has no static rubbish list. Its
    /// only shared state is the flag below.
    /// </summary>
    public class csGOST_Р50739_95 : csTerminationAlgotithm
    {
        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining keeps this getter a separate call frame.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This value is logged as the pass count for this class's operations.
                return 2; // "GOST Р50739-95" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            EraseAndDeleteFile_by_GOST_Р50739_95Algorithm(filePath, ref usersDeleteStatictic);
            return;
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            WipeDriveFreeSpace_by_GOST_Р50739_95Algorithm(driveName, ref usersDeleteStatictic);
            return;
        }

        #region Приватные функции для этого алгоритма

        /// <summary>
        /// The flag is static, so it is shared by all instances and starts false in each process.
        /// </summary>
        private static bool IsRubbishInitialized_for_GOST_Р50739_95 = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRubbish_for_GOST_Р50739_95()
        {
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "GOST Р50739-95" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_GOST_Р50739_95Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // A path that does not exist returns at once.
            if (File.Exists(FilePath) == false)
                return;

            OverwriteAndDeleteFile(FilePath, Passes("00", RandomPass), ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "GOST Р50739-95" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_GOST_Р50739_95Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // Rubbish files are not counted: the statistics table comes back as it was passed in.
            ShipRubbishToDrive(driveName, Passes("00", RandomPass), (int)(csPartitionOperations.GetFreeSpace(driveName) / csPartitionOperations.getClusterSize(driveName)), 1);
        }

        /// <summary>
        /// The method of disk cleaning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_GOST_Р50739_95Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // The caller receives true regardless of drive or size.
            return true;
        }

        /// <summary>
        /// This expects a trimmed drive name and the formatted size in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_GOST_Р50739_95Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ShipRubbishToDrive(trimmedDriveName, Passes("00", RandomPass), (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }
        #endregion
    }
}
