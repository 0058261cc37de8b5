using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    public partial class csGutmann_algorithm : csTerminationAlgotithm
    {
       // начало переменных инкапсуляций
        private static ArrayList Gutmann_algorithm_rubbishList = new ArrayList();

        /// <summary>
        /// This flag is static, so it is shared by all instances along with the static list and
        /// lasts for the process lifetime.
        /// </summary>
        private static bool IsRubbishInitialized_for_Gutmann_algorithm = false;
        // конец переменных инкапсуляций

        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining keeps this getter from being inlined by the JIT.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The log file stores this value as the pass count for this class's operations.
                return 35; // "Gutmann algorithm" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            EraseAndDeleteFile_by_Gutmann_algorithm_Algorithm(filePath, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            WipeDriveFreeSpace_by_Gutmann_algorithm_Algorithm(driveName, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "Gutmann algorithm" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_Gutmann_algorithm_Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // проверяем наличие указанного файла
            if (File.Exists(FilePath) == false)
            {
                // If the file does not exist, the call returns without an exception or any
                // statistics change.
                return;
            }


            InitializeRubbish_for_Gutmann_algorithm();
            OverwriteAndDeleteFile(FilePath, Gutmann_algorithm_rubbishList, ref usersDeleteStatictic);
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "Gutmann algorithm" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_Gutmann_algorithm_Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // получаем размер незанятого места на диске в байтах
            long freeSpaceValue = csPartitionOperations.GetFreeSpace(driveName);

            // получаем размер кластера на диске 
            int clusterSize = csPartitionOperations.getClusterSize(driveName);

            // вычисляем число файлов исходя их свободного места на диске, которое равно clusterSize, cумма их размеров равна или очень близка к freeSpaceValue 
            int numberOfFiles = (int)(freeSpaceValue / clusterSize);

            // генерируем множество файлов длиной в кластер, используя GUID в качестве имени файла
            ship_Gutmann_algorithm_rubbish_to_drive(driveName, ref  usersDeleteStatictic, numberOfFiles, 1);

            // The file count above is free bytes divided by cluster size, rounded down. For
            // example, 65,536 bytes with 4,096-byte clusters gives 16. Zero cluster size throws,
            // and the result must fit in int.
            return;
        }

        /// <summary>
        /// The method about drive wiping
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_Gutmann_algorithm_Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // This returns true for any arguments.
            return true;
        }

        /// <summary>
        /// The arguments are a trimmed drive name and the formatted size in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_Gutmann_algorithm_Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ship_Gutmann_algorithm_rubbish_to_drive(trimmedDriveName, ref usersDeleteStatictic, (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }

        #region Приватные функции для этого алгоритма
        /// <summary>
        /// Process-wide initialisation applies here, since the related list and flag are static.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRubbish_for_Gutmann_algorithm()
        {
            if (IsRubbishInitialized_for_Gutmann_algorithm)
                return;

            Gutmann_algorithm_rubbishList.AddRange(Passes(
                RandomPass, RandomPass, RandomPass, RandomPass, "55", "AA", "92 49 24", "49 24 92",
                "24 92 49", "00", "11", "22", "33", "44", "55", "66",
                "77", "88", "99", "AA", "BB", "CC", "DD", "EE",
                "FF", "92 49 24", "49 24 92", "24 92 49", "6D B6 DB", "B6 DB 6D", "DB 6D B6", RandomPass,
                RandomPass, RandomPass, RandomPass));
            IsRubbishInitialized_for_Gutmann_algorithm = true;
        }
        #endregion
    }
}
