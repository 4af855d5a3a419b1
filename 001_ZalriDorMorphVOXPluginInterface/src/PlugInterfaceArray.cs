using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ZalriDor.MorphVOX.PluginInterface
{
    /// <summary>
    /// Derives from MarshalByRefObject, so an instance created in another application domain is
    /// used through a proxy, and its loading work runs in that domain.
    /// </summary>
    public class PlugInterfaceArray : MarshalByRefObject
    {
        /// <summary>
        /// Used for the constructor lookup: only public instance constructors are considered.
        /// </summary>
        private const BindingFlags constructorFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance;
        private const string STRONG_NAME = "ACQAAASAAACUAAAABgIAAAAkAABSU0ExAAQAAAEAAQCHDkS9jasFrorweTqkwoIsZd/Pi6HXwBM2Ok62mre2eIOfK44nvGBVd6s2cs/MacmDl2qofEFbYeYil4LQb+WNtBYQNiRHJAooU3OXDckQKCdRA8TQaMkAbausSb2HieZWXNJtWJpIu6m1EJSVF6ZE40HFXgI2dL43FytfXX8Jpw==";
        private CultureInfo mCultureInfo;

        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool StrongNameSignatureVerificationEx(string wszFilePath, [MarshalAs(UnmanagedType.U1)] bool fForceVerification, [MarshalAs(UnmanagedType.U1)] out bool pfWasVerified);

        public PlugInterfaceArray(CultureInfo cultureInfo)
        {
            mCultureInfo = cultureInfo;
        }

        // Instance classes from loaded files
        public IPlugInterface CreateInstance(string filename, string typeName, object[] constructorArgs) 
        {
            // constructorArgs must match a public constructor or this throws. mCultureInfo governs
            // argument conversion.
            object tempPluginObj = Activator.CreateInstanceFrom(filename, typeName, false, constructorFlags, null, constructorArgs, mCultureInfo, null).Unwrap();
            if (tempPluginObj != null)
            {
                // The caller gets this wrapper, not the plugin object, and reaches the plugin by
                // name through it.
                tempPluginObj = new PlugInterface() { Reference = tempPluginObj };
            }

            return (IPlugInterface)tempPluginObj;
        }

        // Check to see that the plugin dll is the one we expect 
        // Returns a list of classes supporting the IPlugIterface interface.
        public List<string> CheckPluginDll(string filename)
        {
            List<string> result = new List<string>();
            try
            {
                Assembly tempAssembly = Assembly.LoadFrom(filename);
                // First confirm the strong name: the public key, and the file's signature made with it
                if (Convert.ToBase64String(tempAssembly.GetName().GetPublicKey()) == STRONG_NAME && IsSignatureValid(filename))
                {
                    Type filterInterface = typeof(IPlugInterface);
                    Type[] types = tempAssembly.GetTypes();
                    foreach (Type t in types)
                    {
                        // Only MarshalByRef types are listed. Others are skipped even if they
                        // implement IPlugInterface.
                        if (t.IsMarshalByRef == true)
                        {
                            // The match is by the interface's full name.
                            Type ifType = t.GetInterface(filterInterface.FullName);
                            if (ifType != null) result.Add(t.FullName);
                        }
                    }   
                }
            }
            catch  {  }

            // Empty when the public key differs, the signature does not verify, or any step throws.
            return result;
        }

        // The runtime's strong-name check of the file's signature against STRONG_NAME: Mono's where
        // the host runs under Mono, else the .NET Framework's, forced past any skip-verification entry.
        private static bool IsSignatureValid(string filename)
        {
            Type monoStrongName = Type.GetType("Mono.Security.StrongName, Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            if (monoStrongName != null)
            {
                object strongName = Activator.CreateInstance(monoStrongName, Convert.FromBase64String(STRONG_NAME));
                return (bool)monoStrongName.InvokeMember("Verify", BindingFlags.InvokeMethod, null, strongName, new object[] { filename });
            }
            bool wasVerified;
            return StrongNameSignatureVerificationEx(filename, true, out wasVerified);
        }
    }
}
