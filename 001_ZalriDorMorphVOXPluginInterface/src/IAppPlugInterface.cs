using System;
using System.Windows.Forms;
using System.Xml;

namespace ZalriDor.MorphVOX.PluginInterface
{
	/// <summary>
	/// IAppPlugInterface defines resources that need to be implemented for the plugins 
	/// to request information & services from the main application.
	/// </summary>
	public interface IAppPlugInterface : IDisposable
	{
        string GetAppVersion();
		/// <summary>
		/// handlerType picks a service object, returned as object, so the caller must cast it to
		/// the matching handler interface.
		/// </summary>
		object GetAppHandler(Guid handlerType);

		/// <summary>
		/// These take the same product ID a plugin reports from IPlugInterface.GetProductID.
		/// </summary>
		bool IsActivated(int productID);
		string GetLicenseInformation(int productID);
		void DeleteLicense(int productID);
        void LaunchURL(int productID, string version, string url);
        void LaunchEmail(int productID, string email);
		void LaunchPurchaseUrl(int productID);
        void CheckForUpdate(int prodID, string prodVersion);
	}

	/// <summary>
	/// IPlugInterface defines resources that need to be implemented for the plugins 
	/// to communicate with the main application.
	/// </summary>
	public interface IPlugInterface : IDisposable
	{
        /// <summary>
        /// This will be the ID of the product that is licensed.
        /// </summary>
        int GetProductID();

        /// <summary>
		/// Returns the menu name of the plugin
		/// </summary>
		/// <returns>String of the menu name</returns>
		string GetMenuName();

		/// <summary>
		/// Returns the full description of the plugin
		/// </summary>
		/// <returns>Full description string</returns>
		string GetDescription();

		/// <summary>
		/// Passes the application settings to the plugin
		/// </summary>
		/// <returns>true if the settings were accepted</returns>
		bool SetInfo(object appSettings);

		/// <summary>
		/// Show the user interface of the plugin
		/// </summary>
		/// <returns>None</returns>
		void ShowUI(Form parent);

		/// <summary>
		/// UpdateStatus will be called when the main app status changes, so the plugin can act accordingly
		/// </summary>
		/// <returns>None</returns>
		void UpdateStatus(int statusID, object statusValue);

        /// <summary>
        /// Initialize plugin for non UI mode
        /// </summary>
        void InitNonUI(Guid uniqueID);

        /// <summary>
        /// Save Xml data for persistence purpose
        /// </summary>
        void SaveXmlData(XmlDocument xmlDoc, XmlNode topNode);

        /// <summary>
        /// Read Xml data for persistence purpose
        /// </summary>
        void LoadXmlData(XmlNode topNode);

		/// <summary>
		/// Close the UI 
		/// </summary>
		void CloseUI();

		/// <summary>
		/// Test to see if the UI is currently open.
		/// </summary>
		/// <returns>return true if the GUI is open</returns>
		bool IsUIOpen();

        /// <summary>
        /// Get the ID of the steam DLC that corresponds to the morph
        /// </summary>
        int GetSteamDLCID();
	}

    /// <summary>
    /// The AppPlugHandlerType defines the types of special handlers defined in the interface.
    /// </summary>
    public enum AppPlugHandlerType
    {
        /// <summary>
        /// Numbered explicitly, so adding members cannot shift the values already in use.
        /// </summary>
        FilterHandler = 0,
        StreamerHandler = 1,
    }
}
