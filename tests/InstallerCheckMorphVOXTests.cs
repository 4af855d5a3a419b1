/*
 * Tests InstallerCheckMorphVOX against a private registry and a shared AddOns.xml. The static
 * constructor points Mono at a fresh registry folder and records a host entry at version 4.5.1.
 * Each test builds an installer through Installer(...), runs Install or Uninstall, and then
 * inspects AddOns.xml. The file is deleted before and after every test so no entry carries over.
 * The assembly attribute keeps the tests sequential.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using MorphVOXCheck;
using Xunit;

// Forms are made on several test threads, and Mono's font layout is not safe to use from two at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class InstallerCheckMorphVOXTests : IDisposable
    {
        private static readonly string AddOnsPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZalriDor", "MorphVOX", "AddOns.xml");

        /// <summary>
        /// This runs once, before any test. The variable has to be set before this first registry
        /// access, or Mono would already have settled on another registry folder.
        /// </summary>
        static InstallerCheckMorphVOXTests()
        {
            // Mono reads MONO_REGISTRY_PATH once, at the first registry access of the process.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid()));
            // The tests measure against this installed 4.5.1: requiring 4.5.1 or older installs,
            // while requiring 4.6.0 aborts.
            using (RegistryKey host = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\MorphVOXPro"))
            {
                host.SetValue("DisplayName", "MorphVOX Pro");
                host.SetValue("DisplayVersion", "4.5.1");
            }
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so this delete runs before every test.
        /// File.Delete does nothing when the file is absent.
        /// </summary>
        public InstallerCheckMorphVOXTests()
        {
            File.Delete(AddOnsPath);
        }

        public void Dispose()
        {
            File.Delete(AddOnsPath);
        }

        // The setup engine's part: a new context holding the custom action's parameters.
        private static InstallerCheckMorphVOX Installer(string product, string version, string addon, string pcode, string productID)
        {
            InstallerCheckMorphVOX installer = new InstallerCheckMorphVOX();
            installer.Context = new InstallContext();
            installer.Context.Parameters["addon"] = addon;
            installer.Context.Parameters["product"] = product;
            installer.Context.Parameters["productID"] = productID;
            installer.Context.Parameters["version"] = version;
            installer.Context.Parameters["pcode"] = pcode;
            // The assembly parameter comes from the add-on name, e.g. "Robot" gives "Robot.dll".
            installer.Context.Parameters["assembly"] = addon + ".dll";
            return installer;
        }

        /// <summary>
        /// Returns the PCode of each AddOn element in document order, so a test can check both
        /// which add-ons are registered and in what order.
        /// </summary>
        private static string[] InstalledPCodes()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(AddOnsPath);
            XmlNodeList pcodes = doc.SelectNodes("AddOns/AddOn/PCode");
            string[] result = new string[pcodes.Count];
            for (int i = 0; i < pcodes.Count; i++)
                result[i] = pcodes[i].InnerText;
            return result;
        }

        [Fact]
        public void Install_HostAtRequiredVersion_RegistersTheAddOn()
        {
            // "morphvox PRO" differs in case from the registry's DisplayName, so the test expects
            // the product match to ignore case. The required 4.5.1 equals the installed version
            // exactly.
            Installer("morphvox PRO", "4.5.1", "Robot", "ROBOT", "101").Install(new Hashtable());

            XmlDocument doc = new XmlDocument();
            doc.Load(AddOnsPath);
            // A single entry holds Name, ProductID, PCode and Assembly, in that order.
            Assert.Equal("<AddOns><AddOn><Name>Robot</Name><ProductID>101</ProductID><PCode>ROBOT</PCode><Assembly>Robot.dll</Assembly></AddOn></AddOns>",
                doc.DocumentElement.OuterXml);
        }

        [Fact]
        public void Install_SamePCodeAddsNothing_AnotherAddOnIsAppended()
        {
            // The second ROBOT install must not add a duplicate entry. DOG, requiring only 3.9.0,
            // is appended after ROBOT.
            Installer("MorphVOX Pro", "4.4.9", "Robot", "ROBOT", "101").Install(new Hashtable());
            Installer("MorphVOX Pro", "4.4.9", "Robot", "ROBOT", "101").Install(new Hashtable());
            Installer("MorphVOX Pro", "3.9.0", "Dog", "DOG", "102").Install(new Hashtable());

            Assert.Equal(new[] { "ROBOT", "DOG" }, InstalledPCodes());
        }

        [Fact]
        public void Install_OlderHost_ShowsTheDialogAndAborts()
        {
            bool shownOnTop = false;
            // Install blocks while the dialog is open, so this timer ticks from the dialog's
            // message loop after about 200 ms. It records whether the dialog was TopMost and then
            // closes it.
            Timer closer = new Timer { Interval = 200 };
            closer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is FormMorphVOXUpdate)
                    {
                        shownOnTop = form.TopMost;
                        form.Close();
                        return;
                    }
                }
            };
            closer.Start();

            // 4.6.0 is newer than the installed 4.5.1, so Install must throw once the dialog
            // closes and must leave no AddOns.xml behind.
            InstallException error = Assert.Throws<InstallException>(
                () => Installer("MorphVOX Pro", "4.6.0", "Robot", "ROBOT", "101").Install(new Hashtable()));
            closer.Stop();

            Assert.True(shownOnTop);
            Assert.Equal("Installation Aborted: Upgrade to MorphVOX Pro version 4.6.0 is required.", error.Message);
            Assert.False(File.Exists(AddOnsPath));
        }

        [Fact]
        public void Install_EmptyProduct_SkipsTheCheck()
        {
            // With an empty product, Install neither throws, despite the 9.9.9 requirement, nor
            // writes AddOns.xml.
            Installer("", "9.9.9", "Robot", "ROBOT", "101").Install(new Hashtable());

            Assert.False(File.Exists(AddOnsPath));
        }

        [Fact]
        public void Uninstall_RemovesTheEntry_DeletesTheFileAtTheLast()
        {
            Installer("MorphVOX Pro", "4.5.1", "Robot", "ROBOT", "101").Install(new Hashtable());
            Installer("MorphVOX Pro", "4.5.1", "Dog", "DOG", "102").Install(new Hashtable());

            // Uninstall finds the entry through the productID parameter, which here carries the
            // PCode "ROBOT". Every other parameter is empty.
            Installer("", "", "", "", "ROBOT").Uninstall(new Hashtable());
            Assert.Equal(new[] { "DOG" }, InstalledPCodes());

            // Removing the last entry deletes the file instead of leaving an empty AddOns element.
            Installer("", "", "", "", "DOG").Uninstall(new Hashtable());
            Assert.False(File.Exists(AddOnsPath));
        }
    }
}
