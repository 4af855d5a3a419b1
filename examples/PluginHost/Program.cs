/*
 * Runs a host-side demonstration in one executable. Main creates an EchoPlugin from this program's
 * own assembly through PlugInterfaceArray, prints what the plug-in reports, and prints the result
 * of CheckPluginDll on the same file. It then builds a playlist XML document of two PlaylistHolder
 * entries, serializes it to one string and passes it through AppPlugVoiceSplicerHandler, whose
 * Reference is the local Splicer. Splicer parses that string back into PlaylistHolder objects and
 * writes each one to the console.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ZalriDor.MorphVOX.PluginInterface;

namespace PluginHost
{
    /// <summary>
    /// A small plug-in; the host reaches its methods by name through PlugInterface.
    /// </summary>
    public class EchoPlugin : MarshalByRefObject, IPlugInterface
    {
        private readonly string m_name;

        /// <summary>
        /// The name is set once at construction and is the plug-in's only state: with "Echo" the
        /// menu name is "Echo" and the description starts "Echo repeats".
        /// </summary>
        public EchoPlugin(string name) { m_name = name; }
        public string GetMenuName() { return m_name; }
        public string GetDescription() { return m_name + " repeats the voice after a short delay."; }
        public int GetProductID() { return 42; }
        public bool SetInfo(object appSettings) { return true; }
        public void ShowUI(Form parent) { }
        public void UpdateStatus(int statusID, object statusValue) { }
        public void InitNonUI(Guid uniqueID) { }
        public void SaveXmlData(XmlDocument xmlDoc, XmlNode topNode) { }
        public void LoadXmlData(XmlNode topNode) { }
        public void CloseUI() { }
        public bool IsUIOpen() { return false; }
        public int GetSteamDLCID() { return -1; }
        public void Dispose() { }
    }

    /// <summary>
    /// A small splicer object; plug-ins reach it through AppPlugVoiceSplicerHandler.
    /// </summary>
    public class Splicer
    {
        public void SendPlaylist(string playlistStr)
        {
            XmlDocument doc = new XmlDocument();
            // LoadXml throws XmlException on malformed text. The XPath path is taken from the
            // document root, so only PlaylistHolder children of a root Playlist element are read,
            // and any other root prints nothing.
            doc.LoadXml(playlistStr);
            foreach (XmlNode node in doc.SelectNodes("Playlist/PlaylistHolder"))
            {
                PlaylistHolder entry = new PlaylistHolder();
                entry.FromXml(node);
                Console.WriteLine("Playlist entry: {0} preset {1} from {2} to {3}", entry.FileName, entry.PresetID, entry.StartTime, entry.EndTime);
            }
        }
    }

    /// <summary>
    /// Does the host application's part: loads the plug-in from this program's own file, vets the
    /// file (its list is empty: this file does not carry the maker's key), and hands a playlist
    /// to the splicer.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // The plug-in type is compiled into this assembly, so this program's own file serves
            // as the plug-in file for both CreateInstance and CheckPluginDll.
            string file = Assembly.GetExecutingAssembly().Location;
            PlugInterfaceArray plugins = new PlugInterfaceArray(CultureInfo.InvariantCulture);
            IPlugInterface plugin = plugins.CreateInstance(file, typeof(EchoPlugin).FullName, new object[] { "Echo" });
            Console.WriteLine("Menu name: " + plugin.GetMenuName());
            Console.WriteLine("Description: " + plugin.GetDescription());
            Console.WriteLine("Product ID: " + plugin.GetProductID());
            // The brackets make an empty result show as "[]".
            Console.WriteLine("CheckPluginDll: [" + string.Join(", ", plugins.CheckPluginDll(file)) + "]");

            XmlDocument playlist = new XmlDocument();
            // The root must be named Playlist because Splicer.SendPlaylist selects
            // Playlist/PlaylistHolder from the document root.
            XmlNode top = playlist.AppendChild(playlist.CreateElement("Playlist"));
            new PlaylistHolder("intro.wav", new Guid("11111111-2222-3333-4444-555555555555"), TimeSpan.Zero, TimeSpan.FromSeconds(90)).ToXml(playlist, top);
            new PlaylistHolder("song.wav", new Guid("66666666-7777-8888-9999-000000000000"), TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(3)).ToXml(playlist, top);
            AppPlugVoiceSplicerHandler splicer = new AppPlugVoiceSplicerHandler { Reference = new Splicer() };
            splicer.SendPlaylist(playlist.OuterXml);
        }
    }
}
