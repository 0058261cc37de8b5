using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    public partial class csGerman_VSITR : csTerminationAlgotithm
    {
       // начало переменных инкапсуляций
        private static ArrayList German_VSITR_rubbishList = new ArrayList();

        /// <summary>
        /// This static flag is shared by every instance, like the rubbish list. It starts false in
        /// each new process.
        /// </summary>
        private static bool IsRubbishInitialized_for_German_VSITR = false;
        // конец переменных инкапсуляций

        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining keeps this getter visible as its own method frame rather than merged into
            // callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The log writes this value as the pass count for operations using this class.
                return 7; // "German VSITR" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            EraseAndDeleteFile_by_German_VSITR_Algorithm(filePath, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            WipeDriveFreeSpace_by_German_VSITR_Algorithm(driveName, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "German VSITR" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_German_VSITR_Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // проверяем наличие указанного файла
            if (File.Exists(FilePath) == false)
            {
                // A missing file ends the call silently. Nothing is thrown and no statistics are
                // recorded.
                return;
            }


            InitializeRubbish_for_German_VSITR();
            OverwriteAndDeleteFile(FilePath, German_VSITR_rubbishList, ref usersDeleteStatictic);
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "German VSITR" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_German_VSITR_Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // получаем размер незанятого места на диске в байтах
            long freeSpaceValue = csPartitionOperations.GetFreeSpace(driveName);

            // получаем размер кластера на диске 
            int clusterSize = csPartitionOperations.getClusterSize(driveName);

            // вычисляем число файлов исходя их свободного места на диске, которое равно clusterSize, cумма их размеров равна или очень близка к freeSpaceValue 
            int numberOfFiles = (int)(freeSpaceValue / clusterSize);

            // генерируем множество файлов длиной в кластер, используя GUID в качестве имени файла
            ship_German_VSITR_rubbish_to_drive(driveName, ref  usersDeleteStatictic, numberOfFiles, 1);

            // The count above is free bytes divided by cluster size, truncated. For example,
            // 1,048,576 free bytes with 4,096-byte clusters gives 256. A zero cluster size throws
            // DivideByZeroException, and the result must fit in int.
            return;
        }

        /// <summary>
        /// The method about drive wiping
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_German_VSITR_Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // Success is reported for any input.
            return true;
        }

        /// <summary>
        /// This expects a pre-trimmed drive name and the formatted size in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_German_VSITR_Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ship_German_VSITR_rubbish_to_drive(trimmedDriveName, ref usersDeleteStatictic, (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }

        #region Приватные функции для этого алгоритма
        /// <summary>
        /// The list being prepared is static, so one initialisation serves every instance in the
        /// process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRubbish_for_German_VSITR()
        {
            if (IsRubbishInitialized_for_German_VSITR)
                return;

            German_VSITR_rubbishList.AddRange(Passes(
                "00", "FF", "00", "FF", "00", "FF", "AA"));
            IsRubbishInitialized_for_German_VSITR = true;
        }
        #endregion
    }
}
