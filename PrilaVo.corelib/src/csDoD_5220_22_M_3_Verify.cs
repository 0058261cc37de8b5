using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    public partial class csDoD_5220_22_M_3_Verify : csTerminationAlgotithm
    {
       // начало переменных инкапсуляций
        private static ArrayList DoD_5220_22_M_3_Verify_rubbishList = new ArrayList();

        /// <summary>
        /// The flag is static and shared with the static rubbish list across all instances. It is
        /// false at the start of each process.
        /// </summary>
        private static bool IsRubbishInitialized_for_DoD_5220_22_M_3_Verify = false;
        // конец переменных инкапсуляций

        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining stops the JIT from merging this getter into its callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This value goes into the log as the pass count for this class.
                return 3; // "DoD 5220 22 M 3 Verify" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            EraseAndDeleteFile_by_DoD_5220_22_M_3_Verify_Algorithm(filePath, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            WipeDriveFreeSpace_by_DoD_5220_22_M_3_Verify_Algorithm(driveName, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "DoD 5220 22 M 3 Verify" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_DoD_5220_22_M_3_Verify_Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // проверяем наличие указанного файла
            if (File.Exists(FilePath) == false)
            {
                // A missing file returns immediately without throwing. No statistics are added.
                return;
            }


            InitializeRubbish_for_DoD_5220_22_M_3_Verify();
            OverwriteAndDeleteFile(FilePath, DoD_5220_22_M_3_Verify_rubbishList, ref usersDeleteStatictic);
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "DoD 5220 22 M 3 Verify" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_DoD_5220_22_M_3_Verify_Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // получаем размер незанятого места на диске в байтах
            long freeSpaceValue = csPartitionOperations.GetFreeSpace(driveName);

            // получаем размер кластера на диске 
            int clusterSize = csPartitionOperations.getClusterSize(driveName);

            // вычисляем число файлов исходя их свободного места на диске, которое равно clusterSize, cумма их размеров равна или очень близка к freeSpaceValue 
            int numberOfFiles = (int)(freeSpaceValue / clusterSize);

            // генерируем множество файлов длиной в кластер, используя GUID в качестве имени файла
            ship_DoD_5220_22_M_3_Verify_rubbish_to_drive(driveName, ref  usersDeleteStatictic, numberOfFiles, 1);

            // The count above is free bytes divided by cluster size, truncated. For example,
            // 40,000 bytes with 4,096-byte clusters gives 9. A cluster size of 0 raises
            // DivideByZeroException, and the count must fit within int.
            return;
        }

        /// <summary>
        /// The method about drive wiping
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_DoD_5220_22_M_3_Verify_Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // Callers always get true from this method.
            return true;
        }

        /// <summary>
        /// The drive name must already be trimmed, and the formatted size is in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_DoD_5220_22_M_3_Verify_Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ship_DoD_5220_22_M_3_Verify_rubbish_to_drive(trimmedDriveName, ref usersDeleteStatictic, (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }

        #region Приватные функции для этого алгоритма
        /// <summary>
        /// Because the list and flag are static, initialisation applies to the whole process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRubbish_for_DoD_5220_22_M_3_Verify()
        {
            if (IsRubbishInitialized_for_DoD_5220_22_M_3_Verify)
                return;

            DoD_5220_22_M_3_Verify_rubbishList.AddRange(Passes(
                "00", "FF", RandomPass));
            IsRubbishInitialized_for_DoD_5220_22_M_3_Verify = true;
        }
        #endregion
    }
}
