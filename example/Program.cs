/*
 * Picks an erase class by the name in the first argument, runs one job on the path in the third,
 * then prints the class's pass count and each extension with its count of deleted files.
 */
using System;
using System.IO;
using System.Collections;
using PrilaVo.corelib;

namespace PrilaVo.Example
{
    /// <summary>
    /// Runs one job of an erase algorithm: PrilaVo.Example.exe CLASS file|freespace|drive PATH
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: PrilaVo.Example.exe csGutmann_algorithm file|freespace|drive PATH");
                return 1;
            }

            // GetType with true throws for a name not found in corelib, and CreateInstance needs a
            // public parameterless constructor.
            csTerminationAlgotithm algorithm = (csTerminationAlgotithm)Activator.CreateInstance(typeof(csTerminationAlgotithm).Assembly.GetType("PrilaVo.corelib." + args[0], true));
            Hashtable usersDeleteStatictic = new Hashtable();
            switch (args[1])
            {
                case "file":
                    algorithm.EraseAndDeleteFile(args[2], ref usersDeleteStatictic);
                    break;
                case "freespace":
                    algorithm.WipeDriveFreeSpace(args[2], ref usersDeleteStatictic);
                    break;
                case "drive":
                    // The drive's full size from DriveInfo is passed as formatedDriveSize.
                    algorithm.WipeDrive(args[2], ref usersDeleteStatictic, new DriveInfo(args[2]).TotalSize);
                    break;
                default:
                    Console.WriteLine("Unknown job: " + args[1]);
                    return 1;
            }

            Console.WriteLine("numberPasses: " + algorithm.numberPasses);
            // Keys are lower-case extensions, with "" for files that have none.
            foreach (DictionaryEntry entry in usersDeleteStatictic)
                Console.WriteLine("deleted \"" + entry.Key + "\": " + entry.Value);
            return 0;
        }
    }
}
