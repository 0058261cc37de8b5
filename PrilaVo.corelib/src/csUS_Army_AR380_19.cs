using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    public partial class csUS_Army_AR380_19 : csTerminationAlgotithm
    {
       // начало переменных инкапсуляций
        private static ArrayList US_Army_AR380_19_rubbishList = new ArrayList();

        /// <summary>
        /// The flag is static, so every instance of this class shares it with the static rubbish
        /// list above. It starts false for each new process.
        /// </summary>
        private static bool IsRubbishInitialized_for_US_Army_AR380_19 = false;
        // конец переменных инкапсуляций

        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining keeps this getter as its own frame in call stacks, so the JIT cannot fold
            // it into callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The log records this value as the pass count for every operation run with this
                // class.
                return 3; // "Army AR380 19" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            EraseAndDeleteFile_by_US_Army_AR380_19_Algorithm(filePath, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            WipeDriveFreeSpace_by_US_Army_AR380_19_Algorithm(driveName, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "US Army AR380 19" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_US_Army_AR380_19_Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // проверяем наличие указанного файла
            if (File.Exists(FilePath) == false)
            {
                // A missing file is not an error here. The method returns without throwing and
                // leaves the statistics table untouched.
                return;
            }


            InitializeRubbish_for_US_Army_AR380_19();
            OverwriteAndDeleteFile(FilePath, US_Army_AR380_19_rubbishList, ref usersDeleteStatictic);
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "US Army AR380 19" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        /// <param name="usersDeleteStatictic">This collection contains statistic of deleted files depending on file extention</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_US_Army_AR380_19_Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // получаем размер незанятого места на диске в байтах
            long freeSpaceValue = csPartitionOperations.GetFreeSpace(driveName);

            // получаем размер кластера на диске 
            int clusterSize = csPartitionOperations.getClusterSize(driveName);

            // вычисляем число файлов исходя их свободного места на диске, которое равно clusterSize, cумма их размеров равна или очень близка к freeSpaceValue 
            int numberOfFiles = (int)(freeSpaceValue / clusterSize);

            // генерируем множество файлов длиной в кластер, используя GUID в качестве имени файла
            ship_US_Army_AR380_19_rubbish_to_drive(driveName, ref  usersDeleteStatictic, numberOfFiles, 1);

            // numberOfFiles above is free bytes divided by cluster size, rounded down. For
            // example, 10,000 free bytes with 4,096-byte clusters gives 2. A cluster size of 0
            // throws DivideByZeroException before the call, and the int cast holds only while the
            // quotient fits in 32 bits.
            return;
        }

        /// <summary>
        /// The method about drive wiping
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_US_Army_AR380_19_Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // Callers get true whatever the drive name or size passed in.
            return true;
        }

        /// <summary>
        /// This takes a drive name that the caller has already trimmed, along with the formatted
        /// size in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_US_Army_AR380_19_Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ship_US_Army_AR380_19_rubbish_to_drive(trimmedDriveName, ref usersDeleteStatictic, (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }

        #region Приватные функции для этого алгоритма
        /// <summary>
        /// This is meant to run once per process, guarded by the static flag, because the list it
        /// would fill is shared by all instances.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRubbish_for_US_Army_AR380_19()
        {
            if (IsRubbishInitialized_for_US_Army_AR380_19)
                return;

            US_Army_AR380_19_rubbishList.AddRange(Passes(
                RandomPass, "55", "AA"));
            IsRubbishInitialized_for_US_Army_AR380_19 = true;
        }
        #endregion
    }
}
