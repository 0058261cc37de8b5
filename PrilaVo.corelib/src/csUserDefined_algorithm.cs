using System;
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
    /// This class takes its overwrite pattern from the user instead of a fixed standard. The public
    /// members at the end of the class configure and read that rule.
    /// </summary>
    public class csUserDefined_algorithm : csTerminationAlgotithm
    {
       // начало переменных инкапсуляций
        private string pattern = "";
        /// <summary>
        /// The pass count is held as text here. Like pattern, it is per instance and starts as an
        /// empty string.
        /// </summary>
        private string numberPassesStr = "";

        /// <summary>
        /// This list is static, so every instance shares it, even though pattern is per instance.
        /// </summary>
        private static ArrayList UserDefined_rubbishList = new ArrayList();

        /// <summary>
        /// This flag is public, so code outside the class can read or reset it.
        /// </summary>
        public static bool IsRubbishInitialized_for_UserDefined = false;


        /// <summary>
        /// The parameterless constructor lets the algorithm be created without a pattern. The
        /// pattern is supplied later through the static initialiser.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public csUserDefined_algorithm() { }

        // конец переменных инкапсуляций

        /// <summary>
        /// Number of passes over the data. This value will be noted in the log file
        /// with method that uses this algorithm.
        /// </summary>
        public override int numberPasses
        {
            // NoInlining keeps this getter as its own frame.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The log records this value as the pass count for user-defined runs.
                return UserDefined_rubbishList.Count; // "UserDefined" passes
            }
        }

        /// <summary>
        /// Deletes a file after overwriting its content with guaranteed unrecoverable random sequenced (character) data. 
        /// </summary>
        /// <param name="filePath">Gets a full path of the file being deleted</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EraseAndDeleteFile(string filePath, ref Hashtable usersDeleteStatictic)
        {
            // The public override only forwards to the private method, so any behaviour change
            // belongs there.
            EraseAndDeleteFile_by_UserDefined_Algorithm(filePath, ref usersDeleteStatictic);
            // usersDeleteStatictic is passed through by ref, so any change made by the private
            // method reaches the caller.
            return;
        }

        /// <summary>
        /// Deletes from an unused area of the partition all re-writable files 
        /// with guaranteed unrecoverable random sequenced (character) data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WipeDriveFreeSpace(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // This forwards to the private free-space method with the same drive name and
            // statistics table.
            WipeDriveFreeSpace_by_UserDefined_Algorithm(driveName, ref usersDeleteStatictic);
            // The statistics table is passed by ref so that updates reach the caller.
            return;
        }

        /// <summary>
        /// Method performs erase and delete of file by "UserDefined" Algorithm
        /// </summary>
        /// <param name="FilePath">Method performs erase and delete of the file with the full path</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseAndDeleteFile_by_UserDefined_Algorithm(string FilePath, ref Hashtable usersDeleteStatictic)
        {
            // A path that does not exist, or no rule set, leaves the file as it is.
            if (File.Exists(FilePath) == false || IsRubbishInitialized_for_UserDefined == false)
                return;

            OverwriteAndDeleteFile(FilePath, UserDefined_rubbishList, ref usersDeleteStatictic);
        }

        /// <summary>
        /// Method performs erase and delete of file by "UserDefined" Algorithm
        /// </summary>
        /// <param name="driveName">Method performs erase and delete of free space of drive</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDriveFreeSpace_by_UserDefined_Algorithm(string driveName, ref Hashtable usersDeleteStatictic)
        {
            // Rubbish files are not counted; while no rule is set there are no passes to ship.
            ShipRubbishToDrive(driveName, UserDefined_rubbishList, (int)(csPartitionOperations.GetFreeSpace(driveName) / csPartitionOperations.getClusterSize(driveName)), 1);
        }

        /// <summary>
        /// The method of disk cleaning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WipeDrive(string driveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            WipeDrive_by_UserDefined_Algorithm(driveName.Trim(), ref usersDeleteStatictic, formatedDriveSize);
            // This returns true for any input.
            return true;
        }

        /// <summary>
        /// The caller passes a trimmed drive name and the formatted size in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WipeDrive_by_UserDefined_Algorithm(string trimmedDriveName, ref Hashtable usersDeleteStatictic, long formatedDriveSize)
        {
            EraseEveryFile(trimmedDriveName, ref usersDeleteStatictic);
            ShipRubbishToDrive(trimmedDriveName, UserDefined_rubbishList, (int)(formatedDriveSize / csPartitionOperations.getClusterSize(trimmedDriveName)), 1);
            return;
        }

        /// <summary>
        /// The method is static and takes the pattern as an argument, so it does not read or set
        /// the instance field of the same name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeRubbish_for_UserDefined_algorithm(string pattern)
        {
            // The rule is its passes, one byte in hex a pass, separated by spaces: "00 FF 55".
            // An empty pattern leaves no rule set.
            UserDefined_rubbishList.Clear();
            UserDefined_rubbishList.AddRange(Passes(pattern.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
            IsRubbishInitialized_for_UserDefined = UserDefined_rubbishList.Count > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] GetUserDefinedAlgorithmRule()
        {
            // Callers receive null, not an empty array, while no rule is set, so they must check
            // for null before indexing.
            if (IsRubbishInitialized_for_UserDefined == false)
                return null;

            return Array.ConvertAll(UserDefined_rubbishList.ToArray(), pass => BitConverter.ToString((byte[])pass));
        }
    }
}
