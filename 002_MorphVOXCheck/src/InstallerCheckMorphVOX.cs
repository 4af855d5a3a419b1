/*
 * Runs as an installer custom action for a MorphVOX add-on. On install it scans the machine's
 * uninstall registry entries for a product whose display name matches the "product" parameter. If
 * that product's version is at least the required "version" parameter, it records the add-on in an
 * AddOns.xml list; otherwise it shows an update form and aborts the install. On uninstall it
 * removes the matching entry from that list and deletes the file once no entries remain. Both
 * paths build the same folder path, so each can find the other's entries. UnmanagedPointer is a
 * disposable wrapper that frees a native block with the routine matching its allocation.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;

namespace MorphVOXCheck
{
    // How the memory held by an UnmanagedPointer was allocated, and so how it is freed.
    internal enum AllocMethod
    {
        /// <summary>
        /// Freed with Marshal.FreeHGlobal in Dispose.
        /// </summary>
        HGlobal,
        /// <summary>
        /// Freed with Marshal.FreeCoTaskMem in Dispose.
        /// </summary>
        CoTaskMem
    }

    // This class is used to "safely" handle ASCII or Unicode char routines
    // by allocating and freeing memory ourselves.
    internal sealed class UnmanagedPointer : IDisposable
    {
        /// <summary>
        /// Native block owned by this wrapper; it is reset to IntPtr.Zero once freed, so a second
        /// Dispose or the finalizer does nothing.
        /// </summary>
        private IntPtr m_ptr;
        /// <summary>
        /// Chooses which Marshal free routine Dispose calls, so it must match how the pointer was
        /// actually allocated.
        /// </summary>
        private AllocMethod m_meth;

        /// <summary>
        /// Takes ownership of ptr: the wrapper frees it on Dispose or finalization, so the caller
        /// must not free it separately.
        /// </summary>
        internal UnmanagedPointer(IntPtr ptr, AllocMethod method)
        {
            m_meth = method;
            m_ptr = ptr;
        }

        /// <summary>
        /// Safety net for when Dispose is never called; it passes false so the finalizer does not
        /// call SuppressFinalize.
        /// </summary>
        ~UnmanagedPointer()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// The zero check makes repeated calls harmless, and freeing runs on both the explicit and
        /// the finalizer path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_ptr != IntPtr.Zero)
            {
                if (m_meth == AllocMethod.HGlobal)
                {
                    Marshal.FreeHGlobal(m_ptr);
                } else if (m_meth == AllocMethod.CoTaskMem)
                {
                    Marshal.FreeCoTaskMem(m_ptr);
                }
                m_ptr = IntPtr.Zero;
            }
            if (disposing)
            {
                // After an explicit release the finalizer has nothing left to free, so it is
                // skipped.
                GC.SuppressFinalize(this);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Lets the wrapper be passed wherever an IntPtr is expected; after disposal this yields
        /// IntPtr.Zero, and a null wrapper throws NullReferenceException.
        /// </summary>
        public static implicit operator IntPtr(UnmanagedPointer ptr)
        {
            return ptr.m_ptr;
        }
    }

	/// <summary>
	/// Need to run during install and uninstall to add and remove MorphVOX Pro links.
	/// </summary>
	[RunInstaller(true)]
	public class InstallerCheckMorphVOX : Installer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public InstallerCheckMorphVOX()
		{
			// This call is required by the Windows.Forms Component Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on the explicit Dispose path, not from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Runs the base install first, then reads its settings from the installer context
		/// parameters. A missing product or version key yields null, so the Length check below
		/// throws outside the try and the install fails.
		/// </summary>
		public override void Install(IDictionary stateSaver)
		{
			base.Install (stateSaver);
            // Becomes true only when a matching uninstall entry has a new enough version; any
            // registry or parse error leaves it false because the catch below swallows it.
            bool foundVM = false;
            string addonName = Context.Parameters["addon"];
            string productname = Context.Parameters["product"];
            string productID = Context.Parameters["productID"];
            string version = Context.Parameters["version"];
            string pcode = Context.Parameters["pcode"];
            string assembly = Context.Parameters["assembly"];

                // If either value is empty, no check is made, no link is written, and the install
                // proceeds.
                if (productname.Length > 0 && version.Length > 0)
                {
                    try
                    {
                        RegistryKey regKey = Registry.LocalMachine;
					    // Opened read-only; if the key is absent, localKey is null and the loop
					    // throws into the empty catch, which leaves foundVM false.
					    RegistryKey localKey = regKey.OpenSubKey( @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
					    // Loop through sub-keys under uninstall
					    foreach(string subkey in localKey.GetSubKeyNames())
					    {
						    RegistryKey subKey = localKey.OpenSubKey(subkey);
						    object name = subKey.GetValue("DisplayName");
						    if(name != null && name is string)
						    {
							    string nameString = (string) name;
							    // Case-insensitive, but the whole display name must match, not
							    // just a prefix.
							    if(productname.ToLower() == nameString.ToLower())
							    {
								    object curVersion = subKey.GetValue("DisplayVersion");
								    if(curVersion != null && curVersion is string)
								    {
									    string versionString = (string) curVersion;
									    // Example: required "2.5.0" and registry "2.6.1" give 1,
									    // which is accepted; registry "2.4.9" gives -1, which is
									    // rejected. A version that cannot be parsed throws, which
									    // ends the whole scan through the catch.
									    int compareVal = this.CompareVersions(version, versionString);
									    if (compareVal >= 0)
									    {
                                            foundVM = true;
                                            // Called for each accepted entry; AddUninstallLink's
                                            // PCode check keeps a second match from adding a
                                            // duplicate entry.
                                            AddUninstallLink(addonName, productID, pcode, assembly);
									    }
								    }
							    }
						    }
						    subKey.Close();
					    } // end for each
					    localKey.Close();
                    } catch
                    {
                    }

                    // The update form is shown modally first, and the InstallException then makes
                    // the installer fail and roll back.
                    if (!foundVM)
                    {
                        FormMorphVOXUpdate morphUpdate = new FormMorphVOXUpdate (addonName, version);
                        morphUpdate.TopMost = true;
                        morphUpdate.ShowDialog();
                        throw new InstallException ("Installation Aborted: Upgrade to MorphVOX Pro version " + version + " is required.");
                    }

                }

		}

        #region Utility Methods
        private int CompareVersions(string source, string target) // source is our version (from setup), target is in the registry
        {
            int result = 0;
            string[] sourceParts = source.Split('.');
            int major1 = int.Parse(sourceParts[0]);
            int minor1 = int.Parse(sourceParts[1]);
            int release1 = int.Parse(sourceParts[2]);
            string[] targetParts = target.Split('.');
            int major2 = int.Parse(targetParts[0]);
            int minor2 = int.Parse(targetParts[1]);
            int release2 = int.Parse(targetParts[2]);
            if (major2 > major1)
            {
                result = 1;
            }
            else if (major2 < major1)
            {
                result = -1;
            }
            else if (minor2 > minor1)
            {
                result = 1;
            }
            else if (minor2 < minor1)
            {
                result = -1;
            }
            else if (release2 > release1)
            {
                result = 1;
            }
            else if (release2 < release1)
            {
                result = -1;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Adds this add-on's entry to basePath\ZalriDor\MorphVOX\AddOns.xml, creating folders and
        /// the file as needed. Every failure is swallowed, so a write problem never fails the
        /// install.
        /// </summary>
        private void AddUninstallLink (string name, string productID, string pcode, string assemblyPath)
        {
            string basePath = string.Empty;
            // The per-user folder is used only if the common-data lookup throws; if both lookups
            // fail, basePath stays empty and nothing is written.
            try
            {
                string sharedDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                basePath += sharedDataPath;
            }
            catch
            {
                try
                {
                    string userDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    basePath += userDataPath;
                }
                catch
                {
                }
            }


            try
            {
                if (basePath != string.Empty)
                {
                    if (!Directory.Exists(basePath))
                    {
                        Directory.CreateDirectory(basePath);
                    }
                    // The list lives at basePath\ZalriDor\MorphVOX\AddOns.xml. Install and
                    // uninstall must build the same path to find each other's entries.
                    string zalriDorPath = Path.Combine(basePath, "ZalriDor");
                    if (!Directory.Exists(zalriDorPath))
                    {
                        Directory.CreateDirectory(zalriDorPath);
                    }

                    string mvPath = Path.Combine(zalriDorPath, "MorphVOX");
                    if (!Directory.Exists(mvPath))
                    {
                        Directory.CreateDirectory(mvPath);
                    }

                    string filePath = Path.Combine(mvPath, "AddOns.xml");
                    // if the file already exists, see if our section exists,
                    // if it does, do nothing, if it doesn't, add it
                    if (File.Exists(filePath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(filePath);
                        // Expects the root element to be named AddOns; any other root leaves the
                        // file untouched and adds nothing.
                        XmlNode AddOnsNode = xmlDoc.SelectSingleNode("AddOns");
                        if (AddOnsNode != null)
                        {
                            XmlNodeList addonList = AddOnsNode.SelectNodes("AddOn");
                            bool found = false;
                            foreach (XmlNode anAddOn in addonList)
                            {
                                XmlNode pcodeNode = anAddOn.SelectSingleNode("PCode");
                                // An AddOn element without a PCode child makes this throw, which
                                // the outer catch swallows, so no entry is added.
                                if (pcodeNode.InnerText == pcode)
                                {
                                    found = true;
                                    break;
                                }


                            }
                            if (!found)
                            {
                                XmlNode newAddOn = CreateNewVoiceModNode(xmlDoc, name, productID, pcode, assemblyPath);
                                AddOnsNode.AppendChild(newAddOn);
                                // The file is rewritten only when a new entry was appended.
                                xmlDoc.Save(filePath);
                            }
                        }
                    }
                    else
                    {
                        // When no file exists yet, one is created holding an AddOns root with just
                        // this entry.
                        XmlDocument vmDoc = new XmlDocument();
                        XmlNode root = vmDoc.CreateElement("AddOns");
                        XmlNode newAddOn = CreateNewVoiceModNode(vmDoc, name, productID, pcode, assemblyPath);
                        root.AppendChild(newAddOn);
                        vmDoc.AppendChild(root);
                        vmDoc.Save(filePath);

                    }

                }
            }
            catch
            {
            }

        }


        /// <summary>
        /// Builds an AddOn element owned by xmlDoc but not yet attached; the caller appends it. Its
        /// children are Name, ProductID and PCode, in that order, with an optional Assembly last.
        /// </summary>
        private XmlNode CreateNewVoiceModNode(XmlDocument xmlDoc, string name, string productID, string pcode, string assemblyPath)
        {
            XmlNode voiceModAddOn = xmlDoc.CreateElement("AddOn");

            XmlNode voiceModConfigNameNode = xmlDoc.CreateElement("Name");
            voiceModConfigNameNode.InnerText = name;
            voiceModAddOn.AppendChild(voiceModConfigNameNode);

            XmlNode voiceModProductIDNode = xmlDoc.CreateElement("ProductID");
            voiceModProductIDNode.InnerText = productID;
            voiceModAddOn.AppendChild(voiceModProductIDNode);

            XmlNode voiceModPCodeNode = xmlDoc.CreateElement("PCode");
            voiceModPCodeNode.InnerText = pcode;
            voiceModAddOn.AppendChild(voiceModPCodeNode);

            // The Assembly element is omitted when the parameter is missing or empty.
            if (!string.IsNullOrEmpty (assemblyPath))
            {
                XmlNode voiceModConfigAssemblyNode = xmlDoc.CreateElement("Assembly");
                voiceModConfigAssemblyNode.InnerText = assemblyPath;
                voiceModAddOn.AppendChild(voiceModConfigAssemblyNode);
            }


            return voiceModAddOn;
        }

        #endregion

        /// <summary>
        /// Runs the base uninstall first, then removes the entry keyed by the productID parameter.
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall (savedState);

            string productID = Context.Parameters["productID"];
            RemoveUninstallLink(productID);
        }

        /// <summary>
        /// Repeats AddUninstallLink's path logic so it opens the same file; it even creates the
        /// folders when it only has to remove an entry. Errors are swallowed so uninstall is not
        /// blocked.
        /// </summary>
        private void RemoveUninstallLink (string productID)
        {
            string basePath = string.Empty;
            try
            {
                string sharedDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                basePath += sharedDataPath;
            }
            catch
            {
                try
                {
                    string userDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    basePath += userDataPath;
                }
                catch
                {
                }
            }

            try
            {
                if (basePath != string.Empty)
                {
                    if (!Directory.Exists(basePath))
                    {
                        Directory.CreateDirectory(basePath);
                    }
                    string zalriDorPath = Path.Combine(basePath, "ZalriDor");
                    if (!Directory.Exists(zalriDorPath))
                    {
                        Directory.CreateDirectory(zalriDorPath);
                    }

                    string mvPath = Path.Combine(zalriDorPath, "MorphVOX");
                    if (!Directory.Exists(mvPath))
                    {
                        Directory.CreateDirectory(mvPath);
                    }

                    string filePath = Path.Combine(mvPath, "AddOns.xml");
                    if (File.Exists(filePath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(filePath);
                        XmlNode AddOnsNode = xmlDoc.SelectSingleNode("AddOns");
                        // Counts the AddOn entries left after removal; it stays 0 when the AddOns
                        // root is missing, which leads to the file being deleted.
                        int nodes = 0;
                        if (AddOnsNode != null)
                        {
                            XmlNodeList addonList = AddOnsNode.SelectNodes("AddOn");
                            nodes = addonList.Count;
                            foreach (XmlNode anAddOn in addonList)
                            {
                                XmlNode pcodeNode = anAddOn.SelectSingleNode("PCode");
                                // Compares each entry's PCode text with the productID parameter;
                                // only the first match is removed, because of the break.
                                if (pcodeNode.InnerText == productID)
                                {
                                    AddOnsNode.RemoveChild(anAddOn);
                                    nodes -= 1;
                                    break;
                                }


                            }
                        }
                        // Example: with three entries and one removed, nodes is 2 and the file is
                        // saved; with one entry removed, nodes is 0 and the file is deleted. With
                        // no match, nodes keeps its count and the file is rewritten unchanged.
                        if (nodes > 0)
                        {
                            // since we didn't remove all AddOns nodes, we should save the file

                            xmlDoc.Save(filePath);
                        }
                        else
                        {
                            // Also reached when the root is not AddOns or there are no AddOn
                            // entries, so such a file is deleted.
                            File.Delete(filePath);
                        }
                    }
                }

            }
            catch
            {
            }

            return;
        }



	}
}
