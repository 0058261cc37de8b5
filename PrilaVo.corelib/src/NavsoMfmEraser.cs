using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    public partial class NavsoMfmEraser : csTerminationAlgotithm
    {
       // начало переменных инкапсуляций
        private static ArrayList Navso_P_5329_26_MFM_rubbishList = new ArrayList();

        /// <summary>
        /// Being static, this flag is shared across instances with the rubbish list and lives as
        /// long as the process.
        /// </summary>
        private static bool IsRubbishInitialized_for_Navso_P_5329_26_MFM = false;
        // конец переменных инкапсуляций

        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining keeps this accessor a distinct call frame.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The log file records this as the pass count for this class's operations.
                return 3; // "Navso P 5329 26 MFM" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            EraseAndDeleteFile_by_Navso_P_5329_26_MFM_Algorithm(filePath, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            WipeDriveFreeSpace_by_Navso_P_5329_26_MFM_Algorithm(driveName, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "Navso P 5329 26 MFM" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_Navso_P_5329_26_MFM_Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // проверяем наличие указанного файла
            if (File.Exists(FilePath) == false)
            {
                // A path that does not exist returns without an exception and without touching
                // statistics.
                return;
            }


            InitializeRubbish_for_Navso_P_5329_26_MFM();
            OverwriteAndDeleteFile(FilePath, Navso_P_5329_26_MFM_rubbishList, ref usersDeleteStatictic);
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "Navso P 5329 26 MFM" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_Navso_P_5329_26_MFM_Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // получаем размер незанятого места на диске в байтах
            long freeSpaceValue = csPartitionOperations.GetFreeSpace(driveName);

            // получаем размер кластера на диске 
            int clusterSize = csPartitionOperations.getClusterSize(driveName);

            // вычисляем число файлов исходя их свободного места на диске, которое равно clusterSize, cумма их размеров равна или очень близка к freeSpaceValue 
            int numberOfFiles = (int)(freeSpaceValue / clusterSize);

            // генерируем множество файлов длиной в кластер, используя GUID в качестве имени файла
            ship_Navso_P_5329_26_MFM_rubbish_to_drive(driveName, ref  usersDeleteStatictic, numberOfFiles, 1);

            // The count above equals free bytes divided by cluster size, rounded down. For
            // example, 12,288 bytes with 4,096-byte clusters gives 3. A cluster size of 0 throws,
            // and the quotient must stay within int.
            return;
        }

        /// <summary>
        /// The method about drive wiping
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_Navso_P_5329_26_MFM_Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // The caller receives true for any drive.
            return true;
        }

        /// <summary>
        /// The drive name arrives already trimmed, and the formatted size is in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_Navso_P_5329_26_MFM_Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ship_Navso_P_5329_26_MFM_rubbish_to_drive(trimmedDriveName, ref usersDeleteStatictic, (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }

        #region Приватные функции для этого алгоритма
        /// <summary>
        /// Initialisation targets static state, so it is shared by all instances in the process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRubbish_for_Navso_P_5329_26_MFM()
        {
            if (IsRubbishInitialized_for_Navso_P_5329_26_MFM)
                return;

            Navso_P_5329_26_MFM_rubbishList.AddRange(Passes(
                "01", "7F FF FF FF", RandomPass));
            IsRubbishInitialized_for_Navso_P_5329_26_MFM = true;
        }
        #endregion
    }
}
