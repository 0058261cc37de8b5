using System.IO;
using System.Runtime.InteropServices;

namespace PrilaVo.corelib
{
    /// <summary>
    /// Sizes of a drive (partition) for the erase algorithms.
    /// </summary>
    public static class csPartitionOperations
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetDiskFreeSpace(string lpRootPathName, out uint lpSectorsPerCluster, out uint lpBytesPerSector,
            out uint lpNumberOfFreeClusters, out uint lpTotalNumberOfClusters);

        /// <summary>
        /// Free bytes of the drive available to the user.
        /// </summary>
        public static long GetFreeSpace(string driveName)
        {
            return new DriveInfo(driveName).AvailableFreeSpace;
        }

        /// <summary>
        /// Bytes per cluster of the drive: sectors per cluster × bytes per sector.
        /// </summary>
        public static int getClusterSize(string driveName)
        {
            uint sectorsPerCluster, bytesPerSector, numberOfFreeClusters, totalNumberOfClusters;
            if (!GetDiskFreeSpace(driveName, out sectorsPerCluster, out bytesPerSector, out numberOfFreeClusters, out totalNumberOfClusters))
                throw new IOException("GetDiskFreeSpace failed for " + driveName + ", error " + Marshal.GetLastWin32Error());
            return (int)(sectorsPerCluster * bytesPerSector);
        }
    }
}
