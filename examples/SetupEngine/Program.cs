/*
 * Drives the installer the way the setup engine would. The first argument chooses the action, and
 * every later key=value argument becomes a context parameter. After the action, it prints the
 * add-on list from the common application data folder. An InstallException prints its message and
 * ends the run with exit code 1.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using MorphVOXCheck;

namespace SetupEngine
{
    /// <summary>
    /// Does the setup engine's part: puts key=value arguments into the installer's context, runs
    /// Install or Uninstall, then prints AddOns.xml.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            InstallerCheckMorphVOX installer = new InstallerCheckMorphVOX();
            installer.Context = new InstallContext();
            // The loop starts at 1 because args[0] is the action. Each argument splits at its
            // first '=', so "version=4.5.1" stores "4.5.1" under "version", and a value may itself
            // contain '='.
            for (int i = 1; i < args.Length; i++)
            {
                int split = args[i].IndexOf('=');
                installer.Context.Parameters[args[i].Substring(0, split)] = args[i].Substring(split + 1);
            }
            try
            {
                // Any first argument other than "uninstall" runs Install.
                if (args[0] == "uninstall")
                    installer.Uninstall(new Hashtable());
                else
                    installer.Install(new Hashtable());
            }
            catch (InstallException e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
            string addOns = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZalriDor", "MorphVOX", "AddOns.xml");
            Console.WriteLine(File.Exists(addOns) ? File.ReadAllText(addOns) : "(no AddOns.xml)");
            return 0;
        }
    }
}
