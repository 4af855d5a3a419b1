/*
 * Wraps a plugin object so the host can use it through IPlugInterface. Each method calls the
 * same-named method on the object set through Reference, using reflection, and casts the result.
 * PlugInterfaceArray.CreateInstance builds these wrappers around objects it creates from plugin
 * files. Most methods let reflection or plugin exceptions reach the caller, but IsUIOpen and
 * GetSteamDLCID swallow every exception and return a fixed fallback.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using ZalriDor.MorphVOX.PluginInterface;

namespace ZalriDor.MorphVOX.PluginInterface
{
	public class PlugInterface : IPlugInterface
	{
		// Managers from the applications.
		private object m_reference = null;

        public PlugInterface()
        {
        }

        /// <summary>
        /// Must be set before any other call. Until then m_reference is null and every forwarding
        /// method throws, except the two guarded ones, which return their fallbacks.
        /// </summary>
        public object Reference
        {
            set { m_reference = value; }
        }

        public void Dispose()
        {
            // Nothing, don't dispose of the main app.
        }

        public int GetProductID()
		{
             object invokeReturn = m_reference.GetType().InvokeMember("GetProductID",
				BindingFlags.InvokeMethod, null, m_reference, new object[0]);
            // Unboxing requires the plugin to return exactly an int; a null return throws
            // NullReferenceException.
            return (int)invokeReturn;
        }

		public string GetMenuName()
		{
			object invokeReturn = m_reference.GetType().InvokeMember("GetMenuName",
				BindingFlags.InvokeMethod, null, m_reference, new object[0]);
            return (string)invokeReturn;
        }

		public string GetDescription()
		{
			object invokeReturn = m_reference.GetType().InvokeMember("GetDescription",
				BindingFlags.InvokeMethod, null, m_reference, new object[0]);
            return (string)invokeReturn;
        }

		public bool SetInfo(object appSettings)
		{
			object[] args = { appSettings };
			object invokeReturn = m_reference.GetType().InvokeMember("SetInfo",
				BindingFlags.InvokeMethod, null, m_reference, args);
            // The plugin's SetInfo must return a bool, and that value is passed straight back as
            // whether the settings were accepted.
            return (bool)invokeReturn;
		}

		public void ShowUI(Form parent)
		{
			object[] args = { parent };
			m_reference.GetType().InvokeMember("ShowUI",
				BindingFlags.InvokeMethod, null, m_reference, args);
		}

		public void UpdateStatus(int statusID, object statusValue)
		{
			object[] args = { statusID, statusValue };
			m_reference.GetType().InvokeMember("UpdateStatus",
				BindingFlags.InvokeMethod, null, m_reference, args);
		}

        public void InitNonUI(Guid uniqueID)
        {
            object[] args = { uniqueID };
            m_reference.GetType().InvokeMember("InitNonUI",
                BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void SaveXmlData(XmlDocument xmlDoc, XmlNode node)
        {
            object[] args = { xmlDoc, node };
            m_reference.GetType().InvokeMember("SaveXmlData",
                BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void LoadXmlData(XmlNode topNode)
        {
            object[] args = { topNode };
            m_reference.GetType().InvokeMember("LoadXmlData",
                BindingFlags.InvokeMethod, null, m_reference, args);
        }

		public void CloseUI()
		{
			m_reference.GetType().InvokeMember("CloseUI",
				BindingFlags.InvokeMethod, null, m_reference, new object[0]);
		}

		public bool IsUIOpen()
		{
            // Starts as false, so a null Reference, a plugin without IsUIOpen, or any exception it
            // throws all report the UI as closed.
            bool retVal = false;
            try
            {
                object invokeReturn = m_reference.GetType().InvokeMember("IsUIOpen",
                    BindingFlags.InvokeMethod, null, m_reference, new object[0]);
                retVal = (bool)invokeReturn;
            }
            catch { }
            return retVal;
		}

        public int GetSteamDLCID()
        {
            try
            {
                object invokeReturn = m_reference.GetType().InvokeMember("GetSteamDLCID",
                    BindingFlags.InvokeMethod, null, m_reference, new object[0]);
                return (int)invokeReturn;
            }
            catch { }
            // Reached only when the call or the int cast throws, so -1 is what callers see when
            // the plugin lacks the method.
            return -1;
        }
    }
}
