using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    public partial class NcscTg025Eraser : csTerminationAlgotithm
    {
       // начало переменных инкапсуляций
        private static ArrayList NCSC_TG_025_rubbishList = new ArrayList();

        /// <summary>
        /// This static flag is shared by every instance alongside the static rubbish list and
        /// resets only with a new process.
        /// </summary>
        private static bool IsRubbishInitialized_for_NCSC_TG_025 = false;
        // конец переменных инкапсуляций

        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining keeps this getter as its own stack frame.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The log records this number as the pass count for this class.
                return 3; // "NCSC TG 025" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            EraseAndDeleteFile_by_NCSC_TG_025_Algorithm(filePath, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            WipeDriveFreeSpace_by_NCSC_TG_025_Algorithm(driveName, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "NCSC TG 025" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_NCSC_TG_025_Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // проверяем наличие указанного файла
            if (File.Exists(FilePath) == false)
            {
                // A nonexistent path ends the call quietly, with no exception and no statistics
                // entry.
                return;
            }


            InitializeRubbish_for_NCSC_TG_025();
            OverwriteAndDeleteFile(FilePath, NCSC_TG_025_rubbishList, ref usersDeleteStatictic);
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "NCSC TG 025" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_NCSC_TG_025_Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // получаем размер незанятого места на диске в байтах
            long freeSpaceValue = csPartitionOperations.GetFreeSpace(driveName);

            // получаем размер кластера на диске 
            int clusterSize = csPartitionOperations.getClusterSize(driveName);

            // вычисляем число файлов исходя их свободного места на диске, которое равно clusterSize, cумма их размеров равна или очень близка к freeSpaceValue 
            int numberOfFiles = (int)(freeSpaceValue / clusterSize);

            // генерируем множество файлов длиной в кластер, используя GUID в качестве имени файла
            ship_NCSC_TG_025_rubbish_to_drive(driveName, ref  usersDeleteStatictic, numberOfFiles, 1);

            // The count above is free bytes divided by cluster size, rounded down. For example,
            // 20,480 bytes with 4,096-byte clusters gives 5. A cluster size of 0 throws, and the
            // quotient must fit in int.
            return;
        }

        /// <summary>
        /// The method about drive wiping
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_NCSC_TG_025_Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // Success is returned for every call.
            return true;
        }

        /// <summary>
        /// This expects a trimmed drive name and a formatted size given in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_NCSC_TG_025_Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ship_NCSC_TG_025_rubbish_to_drive(trimmedDriveName, ref usersDeleteStatictic, (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }

        #region Приватные функции для этого алгоритма
        /// <summary>
        /// This relates to static state, so one initialisation covers all instances.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRubbish_for_NCSC_TG_025()
        {
            if (IsRubbishInitialized_for_NCSC_TG_025)
                return;

            NCSC_TG_025_rubbishList.AddRange(Passes(
                "00", "FF", RandomPass));
            IsRubbishInitialized_for_NCSC_TG_025 = true;
        }
        #endregion
    }
}
