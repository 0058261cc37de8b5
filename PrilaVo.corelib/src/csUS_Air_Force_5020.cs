using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    public partial class csUS_Air_Force_5020 : csTerminationAlgotithm
    {
       // начало переменных инкапсуляций
        private static ArrayList US_Air_Force_5020_rubbishList = new ArrayList();

        /// <summary>
        /// The flag is static and shared by all instances together with the static rubbish list.
        /// Its value persists for the life of the process.
        /// </summary>
        private static bool IsRubbishInitialized_for_US_Air_Force_5020 = false;
        // конец переменных инкапсуляций

        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining keeps this getter a separate call that the JIT never merges into its
            // callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The log records this number as the pass count for every operation that uses this
                // class.
                return 3; // "US Air Force 5020" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            EraseAndDeleteFile_by_US_Air_Force_5020_Algorithm(filePath, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            WipeDriveFreeSpace_by_US_Air_Force_5020_Algorithm(driveName, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "US Air Force 5020" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_US_Air_Force_5020_Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // проверяем наличие указанного файла
            if (File.Exists(FilePath) == false)
            {
                // If the path does not exist, the method returns quietly without throwing and
                // leaves the statistics untouched.
                return;
            }


            InitializeRubbish_for_US_Air_Force_5020();
            OverwriteAndDeleteFile(FilePath, US_Air_Force_5020_rubbishList, ref usersDeleteStatictic);
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "US Air Force 5020" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_US_Air_Force_5020_Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // получаем размер незанятого места на диске в байтах
            long freeSpaceValue = csPartitionOperations.GetFreeSpace(driveName);

            // получаем размер кластера на диске 
            int clusterSize = csPartitionOperations.getClusterSize(driveName);

            // вычисляем число файлов исходя их свободного места на диске, которое равно clusterSize, cумма их размеров равна или очень близка к freeSpaceValue 
            int numberOfFiles = (int)(freeSpaceValue / clusterSize);

            // генерируем множество файлов длиной в кластер, используя GUID в качестве имени файла
            ship_US_Air_Force_5020_rubbish_to_drive(driveName, ref  usersDeleteStatictic, numberOfFiles, 1);

            // The file count above is free bytes divided by cluster size, rounded down. For
            // example, 8,200 bytes with 4,096-byte clusters gives 2. A cluster size of 0 raises
            // DivideByZeroException, and the count must fit in int.
            return;
        }

        /// <summary>
        /// The method about drive wiping
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_US_Air_Force_5020_Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // After the wipe this always reports success to the caller.
            return true;
        }

        /// <summary>
        /// The caller supplies a drive name already trimmed and the formatted drive size in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_US_Air_Force_5020_Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ship_US_Air_Force_5020_rubbish_to_drive(trimmedDriveName, ref usersDeleteStatictic, (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }

        #region Приватные функции для этого алгоритма
        /// <summary>
        /// Initialisation is process-wide, because the rubbish list and its flag are static.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRubbish_for_US_Air_Force_5020()
        {
            if (IsRubbishInitialized_for_US_Air_Force_5020)
                return;

            US_Air_Force_5020_rubbishList.AddRange(Passes(
                "00", "FF", RandomPass));
            IsRubbishInitialized_for_US_Air_Force_5020 = true;
        }
        #endregion
    }
}
