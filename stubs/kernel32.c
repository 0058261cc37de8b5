/*
 * Stand-in for the two kernel32.dll calls of PrilaVo.corelib, for machines without Windows.
 * Built by the library's project (gcc, outside Windows only) as libkernel32.so and joined to
 * PrilaVo.corelib.dll by the dllmap file PrilaVo.corelib.dll.config beside it.
 */
#include <stdio.h>
#include <sys/statvfs.h>

#define BYTES_PER_SECTOR 512u

/* GetDiskFreeSpace: the file system's block is the cluster, counted in 512-byte sectors. */
int GetDiskFreeSpace(const char *rootPathName, unsigned int *sectorsPerCluster, unsigned int *bytesPerSector,
                     unsigned int *numberOfFreeClusters, unsigned int *totalNumberOfClusters)
{
    struct statvfs fs;
    if (statvfs(rootPathName, &fs) != 0)
        return 0;
    *sectorsPerCluster = (unsigned int)(fs.f_bsize / BYTES_PER_SECTOR);
    *bytesPerSector = BYTES_PER_SECTOR;
    *numberOfFreeClusters = (unsigned int)(fs.f_bavail * fs.f_frsize / fs.f_bsize);
    *totalNumberOfClusters = (unsigned int)(fs.f_blocks * fs.f_frsize / fs.f_bsize);
    return 1;
}

/*
 * MoveFileEx: as Windows keeps a delayed move until the restart, this keeps it as a line
 * "existing<TAB>new" in /tmp/PendingFileRenameOperations, and the move waits for whoever restarts.
 */
int MoveFileEx(const char *existingFileName, const char *newFileName, unsigned int flags)
{
    FILE *pending = fopen("/tmp/PendingFileRenameOperations", "a");
    (void)flags;
    if (pending == NULL)
        return 0;
    fprintf(pending, "%s\t%s\n", existingFileName, newFileName ? newFileName : "");
    return fclose(pending) == 0;
}
