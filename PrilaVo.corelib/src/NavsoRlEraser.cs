using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    public partial class NavsoRlEraser : csTerminationAlgotithm
    {
       // начало переменных инкапсуляций
        private static ArrayList Navso_P_5329_26_RL_rubbishList = new ArrayList();

        /// <summary>
        /// This flag is static, shared by all instances together with the static list, and false at
        /// process start.
        /// </summary>
        private static bool IsRubbishInitialized_for_Navso_P_5329_26_RL = false;
        // конец переменных инкапсуляций

        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining prevents the JIT from inlining this getter into its callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This value is logged as the pass count for each operation using this class.
                return 3; // "Navso P 5329 26 RL" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            EraseAndDeleteFile_by_Navso_P_5329_26_RL_Algorithm(filePath, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            WipeDriveFreeSpace_by_Navso_P_5329_26_RL_Algorithm(driveName, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "Navso P 5329 26 RL" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_Navso_P_5329_26_RL_Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // проверяем наличие указанного файла
            if (File.Exists(FilePath) == false)
            {
                // If the file is missing, the call returns without error and records no
                // statistics.
                return;
            }


            InitializeRubbish_for_Navso_P_5329_26_RL();
            OverwriteAndDeleteFile(FilePath, Navso_P_5329_26_RL_rubbishList, ref usersDeleteStatictic);
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "Navso P 5329 26 RL" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_Navso_P_5329_26_RL_Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // получаем размер незанятого места на диске в байтах
            long freeSpaceValue = csPartitionOperations.GetFreeSpace(driveName);

            // получаем размер кластера на диске 
            int clusterSize = csPartitionOperations.getClusterSize(driveName);

            // вычисляем число файлов исходя их свободного места на диске, которое равно clusterSize, cумма их размеров равна или очень близка к freeSpaceValue 
            int numberOfFiles = (int)(freeSpaceValue / clusterSize);

            // генерируем множество файлов длиной в кластер, используя GUID в качестве имени файла
            ship_Navso_P_5329_26_RL_rubbish_to_drive(driveName, ref  usersDeleteStatictic, numberOfFiles, 1);

            // The count above is free bytes divided by cluster size with the remainder dropped.
            // For example, 5,000 bytes with 4,096-byte clusters gives 1. Zero cluster size throws
            // DivideByZeroException, and the count is limited to the int range.
            return;
        }

        /// <summary>
        /// The method about drive wiping
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_Navso_P_5329_26_RL_Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // This returns true regardless of its arguments.
            return true;
        }

        /// <summary>
        /// The caller passes the trimmed drive name and the formatted size in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_Navso_P_5329_26_RL_Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ship_Navso_P_5329_26_RL_rubbish_to_drive(trimmedDriveName, ref usersDeleteStatictic, (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }

        #region Приватные функции для этого алгоритма
        /// <summary>
        /// The rubbish list it relates to is static, so state set here would be process-wide.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRubbish_for_Navso_P_5329_26_RL()
        {
            if (IsRubbishInitialized_for_Navso_P_5329_26_RL)
                return;

            Navso_P_5329_26_RL_rubbishList.AddRange(Passes(
                "01", "27 FF FF FF", RandomPass));
            IsRubbishInitialized_for_Navso_P_5329_26_RL = true;
        }
        #endregion
    }
}
