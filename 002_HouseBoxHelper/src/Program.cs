/*
 * Waits for a process to exit and then starts a program, acting as a command-line helper. The
 * first argument picks the mode. "-reset" also deletes a directory tree before starting the
 * program, while "-switchworkspace" only starts it. Both modes read args[1] as a process id and
 * args[2] as what to start. Any failure inside a mode is written as a message to a fixed log file
 * instead of escaping.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace HouseBoxHelper
{
    class Program
    {
        static void Main(string[] args)
        {
            // An unknown command matches no case, so the program exits without doing anything.
            string comand = args[0];
            switch (comand)
            {
                case "-reset":
                    {
                        try
                        {
                            // args[1] is the process id, args[2] the program to start and args[3]
                            // the directory to remove; a missing or non-numeric argument throws
                            // into the catch below.
                            int waitForPid = int.Parse(args[1]);
                            Process waitFor;
                            try
                            {
                                waitFor = Process.GetProcessById(waitForPid);
                            }
                            catch (ArgumentException)
                            {
                                // GetProcessById throws ArgumentException when no process has that
                                // id, so an already-exited process skips the wait.
                                waitFor = null;
                            }
                            while (waitFor != null && !waitFor.HasExited)
                            {
                                // Checks once per second until the process exits.
                                Thread.Sleep(1000);
                            }
                            Thread.Sleep(200);
                            if (Directory.Exists(args[3]))
                            {
                                // The recursive delete removes the directory with all its
                                // contents.
                                Directory.Delete(args[3], true);
                            }
                            Process.Start(args[2]);
                        }
                        catch (Exception er)
                        {
                            if (!Directory.Exists("D:/Recording"))
                            {
                                Directory.CreateDirectory("D:/Recording");
                            }
                            // WriteAllText overwrites the log, so only the latest error message is
                            // kept.
                            File.WriteAllText("D:/Recording/Log.txt", er.Message);
                        }
                    }
                    break;
                case "-switchworkspace":
                    {
                        try
                        {
                            // This is the same wait as in reset mode, but no directory is deleted.
                            int waitForPid = int.Parse(args[1]);
                            Process waitFor;
                            try
                            {
                                waitFor = Process.GetProcessById(waitForPid);
                            }
                            catch (ArgumentException)
                            {
                                waitFor = null;
                            }
                            while (waitFor != null && !waitFor.HasExited)
                            {
                                Thread.Sleep(1000);
                            }
                            Thread.Sleep(200);
                            Process.Start(args[2]);
                        }
                        catch (Exception er)
                        {
                            if (!Directory.Exists("D:/Recording"))
                            {
                                Directory.CreateDirectory("D:/Recording");
                            }
                            File.WriteAllText("D:/Recording/Log.txt", er.Message);
                        }
                    }
                    break;

            }


        }
    }
}
