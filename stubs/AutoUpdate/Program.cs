// Stand-in for the product's updater (Managed/AutoUpdate.exe, which is not in the repository), started
// by the check-for-update screen with the downloaded package, the install folder and the program:
// lays the package's files over the install folder, then starts the program again.
using System;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;

namespace LanvafenAutoUpdate
{
    public static class Program
    {
        /// <summary>
        /// Usage: AutoUpdate PACKAGE.zip INSTALL_FOLDER PROGRAM [PROGRAM ARGUMENTS...]; the arguments
        /// after the program are the ones it is started with again (a host that starts the program
        /// with arguments adds them).
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: AutoUpdate PACKAGE.zip INSTALL_FOLDER PROGRAM [PROGRAM ARGUMENTS...]");
                return 2;
            }
            ZipFile.ExtractToDirectory(args[0], args[1], true);
            Console.WriteLine("installed " + args[0] + " into " + args[1]);
            var start = new ProcessStartInfo(args[2]) { UseShellExecute = false };
            foreach (string a in args.Skip(3)) start.ArgumentList.Add(a);
            using (var program = Process.Start(start))
            {
                Console.WriteLine("started " + args[2] + " (" + program.Id + ")");
            }
            return 0;
        }
    }
}
