/*
 * Gives each of the eight partial erase classes a private step that first fills its own static
 * rubbish list and then hands that list to ShipRubbishToDrive, which fills the drive with rubbish
 * files, writes every pass over them and deletes them. ShipRubbishToDrive reads the list as it
 * stands at the call and returns at once when it is empty, so the initialization must come first.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace PrilaVo.corelib
{
    // The part of each partial erase algorithm that ships its rubbish to a drive: the algorithm's
    // passes written over rubbish files that fill the free space (csTerminationAlgotithm.ShipRubbishToDrive).
    // Rubbish files are not the user's files, so usersDeleteStatictic is not changed.
    public partial class csGutmann_algorithm
    {
        /// <summary>
        /// Gutmann's list holds 35 passes, as EraseTests checks, so each rubbish file is written 35
        /// times; with numberOfFiles 100, clustersInFile 256 and 4096-byte clusters that is up to
        /// 100 files of 1 MiB each.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ship_Gutmann_algorithm_rubbish_to_drive(string driveName, ref Hashtable usersDeleteStatictic, int numberOfFiles, int clustersInFile)
        {
            InitializeRubbish_for_Gutmann_algorithm();
            ShipRubbishToDrive(driveName, Gutmann_algorithm_rubbishList, numberOfFiles, clustersInFile);
        }
    }

    public partial class csDoD_5220_22_M_3_Verify
    {
        /// <summary>
        /// numberOfFiles is only a cap: creation stops at the first IOException, so a drive with
        /// less free space gets fewer files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ship_DoD_5220_22_M_3_Verify_rubbish_to_drive(string driveName, ref Hashtable usersDeleteStatictic, int numberOfFiles, int clustersInFile)
        {
            InitializeRubbish_for_DoD_5220_22_M_3_Verify();
            ShipRubbishToDrive(driveName, DoD_5220_22_M_3_Verify_rubbishList, numberOfFiles, clustersInFile);
        }
    }

    public partial class csGerman_VSITR
    {
        /// <summary>
        /// clustersInFile is multiplied as a long by the cluster size, so a large count doesn't
        /// overflow int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ship_German_VSITR_rubbish_to_drive(string driveName, ref Hashtable usersDeleteStatictic, int numberOfFiles, int clustersInFile)
        {
            InitializeRubbish_for_German_VSITR();
            ShipRubbishToDrive(driveName, German_VSITR_rubbishList, numberOfFiles, clustersInFile);
        }
    }

    public partial class csUS_Air_Force_5020
    {
        /// <summary>
        /// Every pass after the first reopens each created file and rewrites it from its start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ship_US_Air_Force_5020_rubbish_to_drive(string driveName, ref Hashtable usersDeleteStatictic, int numberOfFiles, int clustersInFile)
        {
            InitializeRubbish_for_US_Air_Force_5020();
            ShipRubbishToDrive(driveName, US_Air_Force_5020_rubbishList, numberOfFiles, clustersInFile);
        }
    }

    public partial class csUS_Army_AR380_19
    {
        /// <summary>
        /// The rubbish files are deleted in a finally, so they go even when a later pass throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ship_US_Army_AR380_19_rubbish_to_drive(string driveName, ref Hashtable usersDeleteStatictic, int numberOfFiles, int clustersInFile)
        {
            InitializeRubbish_for_US_Army_AR380_19();
            ShipRubbishToDrive(driveName, US_Army_AR380_19_rubbishList, numberOfFiles, clustersInFile);
        }
    }

    public partial class NavsoRlEraser
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ship_Navso_P_5329_26_RL_rubbish_to_drive(string driveName, ref Hashtable usersDeleteStatictic, int numberOfFiles, int clustersInFile)
        {
            InitializeRubbish_for_Navso_P_5329_26_RL();
            ShipRubbishToDrive(driveName, Navso_P_5329_26_RL_rubbishList, numberOfFiles, clustersInFile);
        }
    }

    public partial class NavsoMfmEraser
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ship_Navso_P_5329_26_MFM_rubbish_to_drive(string driveName, ref Hashtable usersDeleteStatictic, int numberOfFiles, int clustersInFile)
        {
            InitializeRubbish_for_Navso_P_5329_26_MFM();
            ShipRubbishToDrive(driveName, Navso_P_5329_26_MFM_rubbishList, numberOfFiles, clustersInFile);
        }
    }

    public partial class NcscTg025Eraser
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ship_NCSC_TG_025_rubbish_to_drive(string driveName, ref Hashtable usersDeleteStatictic, int numberOfFiles, int clustersInFile)
        {
            InitializeRubbish_for_NCSC_TG_025();
            ShipRubbishToDrive(driveName, NCSC_TG_025_rubbishList, numberOfFiles, clustersInFile);
        }
    }
}
