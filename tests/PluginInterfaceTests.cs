/*
 * Defines plug-in and splicer classes inside the test assembly and drives them through the
 * library's wrappers. PlugInterfaceArray.CreateInstance loads a class from this DLL by its full
 * name and returns a PlugInterface that forwards each call. AppPlugVoiceSplicerHandler forwards to
 * whatever object is set as its Reference. PlaylistHolder is round-tripped through XML.
 * SamplePlugin records its side-effecting calls in a list the test shares, so one assertion checks
 * both which calls arrived and their order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ZalriDor.MorphVOX.PluginInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A plug-in as the host loads it from a DLL: it logs every call into the list that its
    /// constructor is given.
    /// </summary>
    public class SamplePlugin : MarshalByRefObject, IPlugInterface
    {
        /// <summary>
        /// The test owns this list and reads it after the calls. Only the methods with side effects
        /// append to it, so the getters and SaveXmlData leave no entry.
        /// </summary>
        private readonly List<string> m_calls;

        public SamplePlugin(List<string> calls) { m_calls = calls; }
        public void Dispose() { }
        public int GetProductID() { return 7; }
        public string GetMenuName() { return "Sample"; }
        public string GetDescription() { return "A sample plug-in"; }
        public bool SetInfo(object appSettings) { m_calls.Add("SetInfo " + appSettings); return true; }
        public void ShowUI(Form parent) { m_calls.Add("ShowUI " + parent.Text); }
        public void UpdateStatus(int statusID, object statusValue) { m_calls.Add("UpdateStatus " + statusID + " " + statusValue); }
        public void InitNonUI(Guid uniqueID) { m_calls.Add("InitNonUI " + uniqueID); }
        /// <summary>
        /// Adds an empty Sample element under the given node, which LoadXmlData later reports as
        /// the node's inner XML.
        /// </summary>
        public void SaveXmlData(XmlDocument xmlDoc, XmlNode topNode) { topNode.AppendChild(xmlDoc.CreateElement("Sample")); }
        public void LoadXmlData(XmlNode topNode) { m_calls.Add("LoadXmlData " + topNode.InnerXml); }
        public void CloseUI() { m_calls.Add("CloseUI"); }
        public bool IsUIOpen() { return true; }
        public int GetSteamDLCID() { return 12; }
    }

    /// <summary>
    /// Derives only from MarshalByRefObject and implements none of the interface methods. This
    /// shows what the wrapper returns when a method is absent.
    /// </summary>
    public class BarePlugin : MarshalByRefObject
    {
    }

    /// <summary>
    /// The host's splicer object, reached by name through AppPlugVoiceSplicerHandler.
    /// </summary>
    public class SampleSplicer
    {
        /// <summary>
        /// Joins its arguments with spaces so the test can see that each one arrived in its own
        /// position.
        /// </summary>
        public string GetAudioGraphSegment(string filename, int channelIndex, int sampleGraphSize, int startGraph, int endGraph)
        {
            return filename + " " + channelIndex + " " + sampleGraphSize + " " + startGraph + " " + endGraph;
        }
        /// <summary>
        /// Returns 1000 per character of the name, e.g. "voice.wav" has 9 characters and gives
        /// 9000.
        /// </summary>
        public long GetAudioTime(string filename) { return filename.Length * 1000L; }
        /// <summary>
        /// Fills the out and ref parameters with fixed values so the test can check that the
        /// handler copies them back to its caller.
        /// </summary>
        public void GetAudioFormat(out int bitDepth, out int channels, out double sampleRate) { bitDepth = 16; channels = 2; sampleRate = 44100.0; }
        public void GetPostVolumeLevels(ref float left, ref float right) { left = 0.25f; right = 0.75f; }
    }

    public class PluginInterfaceTests
    {
        /// <summary>
        /// The path of the test assembly's own file, which serves as the DLL the plug-ins load
        /// from.
        /// </summary>
        private static readonly string TestDll = typeof(SamplePlugin).Assembly.Location;

        [Fact]
        public void CreateInstance_WrapsThePlugin_AndEveryCallReachesIt()
        {
            List<string> calls = new List<string>();
            // The constructor arguments pass through CreateInstance, so the plug-in appends to
            // this same list.
            IPlugInterface plugin = new PlugInterfaceArray(CultureInfo.InvariantCulture)
                .CreateInstance(TestDll, typeof(SamplePlugin).FullName, new object[] { calls });
            Guid id = Guid.NewGuid();
            XmlDocument doc = new XmlDocument();
            XmlNode top = doc.AppendChild(doc.CreateElement("Top"));

            // The result is the wrapper type rather than SamplePlugin itself, so every call below
            // goes through forwarding.
            Assert.IsType<PlugInterface>(plugin);
            Assert.Equal(7, plugin.GetProductID());
            Assert.Equal("Sample", plugin.GetMenuName());
            Assert.Equal("A sample plug-in", plugin.GetDescription());
            Assert.True(plugin.SetInfo("settings"));
            plugin.ShowUI(new Form { Text = "Host" });
            plugin.UpdateStatus(3, "on");
            plugin.InitNonUI(id);
            plugin.SaveXmlData(doc, top);
            plugin.LoadXmlData(top);
            plugin.CloseUI();
            Assert.True(plugin.IsUIOpen());
            Assert.Equal(12, plugin.GetSteamDLCID());
            // The getters don't log, so the list holds exactly the six side-effecting calls in
            // call order. LoadXmlData sees the element that SaveXmlData added.
            Assert.Equal(new[] { "SetInfo settings", "ShowUI Host", "UpdateStatus 3 on", "InitNonUI " + id, "LoadXmlData <Sample />", "CloseUI" }, calls);
        }

        [Fact]
        public void PluginWithoutOptionalMethods_IsNotOpenAndHasNoDLC()
        {
            IPlugInterface plugin = new PlugInterfaceArray(CultureInfo.InvariantCulture)
                .CreateInstance(TestDll, typeof(BarePlugin).FullName, new object[0]);

            // The object has no IsUIOpen or GetSteamDLCID, so the wrapper answers false and -1.
            Assert.False(plugin.IsUIOpen());
            Assert.Equal(-1, plugin.GetSteamDLCID());
        }

        [Fact]
        public void CheckPluginDll_WithoutTheMakersKeyOrNotAnAssembly_ListsNothing()
        {
            PlugInterfaceArray array = new PlugInterfaceArray(CultureInfo.InvariantCulture);
            // A temporary file holding plain text checks that a non-assembly file yields an empty
            // result instead of an exception.
            string notAssembly = Path.GetTempFileName();
            File.WriteAllText(notAssembly, "not an assembly");

            // This DLL holds SamplePlugin, a MarshalByRefObject implementing IPlugInterface, but no public key.
            Assert.Empty(array.CheckPluginDll(TestDll));
            Assert.Empty(array.CheckPluginDll(notAssembly));
            File.Delete(notAssembly);
        }

        [Fact]
        public void SplicerHandler_ForwardsArgumentsAndBringsBackResults()
        {
            // Reference is set to a plain class that implements no interface, so the handler has
            // to find the methods on the object itself.
            AppPlugVoiceSplicerHandler splicer = new AppPlugVoiceSplicerHandler { Reference = new SampleSplicer() };
            int bitDepth, channels;
            double sampleRate;
            float left = 0, right = 0;

            Assert.Equal("voice.wav 1 256 10 20", splicer.GetAudioGraphSegment("voice.wav", 1, 256, 10, 20));
            Assert.Equal(9000L, splicer.GetAudioTime("voice.wav"));
            splicer.GetAudioFormat(out bitDepth, out channels, out sampleRate);
            // Boxing the values into object arrays lets a single assertion compare an int, an int
            // and a double together.
            Assert.Equal(new object[] { 16, 2, 44100.0 }, new object[] { bitDepth, channels, sampleRate });
            splicer.GetPostVolumeLevels(ref left, ref right);
            Assert.Equal(new[] { 0.25f, 0.75f }, new[] { left, right });
        }

        [Fact]
        public void PlaylistHolder_ToXmlThenFromXml_GivesTheEntryBack()
        {
            // The start of 90 seconds and the end of 3 minutes differ, so a swapped field would
            // fail the comparison.
            PlaylistHolder saved = new PlaylistHolder("voice.wav", Guid.NewGuid(), TimeSpan.FromSeconds(90), TimeSpan.FromMinutes(3));
            XmlDocument doc = new XmlDocument();
            saved.ToXml(doc, doc.AppendChild(doc.CreateElement("Playlist")));

            PlaylistHolder restored = new PlaylistHolder();
            // ToXml adds a PlaylistHolder element under the node it is given, which is why the
            // lookup path is Playlist/PlaylistHolder.
            restored.FromXml(doc.SelectSingleNode("Playlist/PlaylistHolder"));

            Assert.Equal(saved.FileName, restored.FileName);
            Assert.Equal(saved.PresetID, restored.PresetID);
            Assert.Equal(saved.StartTime, restored.StartTime);
            Assert.Equal(saved.EndTime, restored.EndTime);
        }

        [Fact]
        public void PlaylistHolder_FromXml_KeepsMissingFields_RejectsAMalformedGuid()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<PlaylistHolder><FileName>other.wav</FileName></PlaylistHolder>");
            PlaylistHolder entry = new PlaylistHolder("voice.wav", Guid.NewGuid(), TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2));
            Guid presetID = entry.PresetID;

            // Only FileName is present, so FromXml must overwrite just that field and keep the
            // GUID and both times set by the constructor.
            entry.FromXml(doc.DocumentElement);
            Assert.Equal("other.wav", entry.FileName);
            Assert.Equal(presetID, entry.PresetID);
            Assert.Equal(TimeSpan.FromSeconds(1), entry.StartTime);
            Assert.Equal(TimeSpan.FromSeconds(2), entry.EndTime);

            doc.LoadXml("<PlaylistHolder><Guid>not-a-guid</Guid></PlaylistHolder>");
            // A Guid element that doesn't parse raises FormatException instead of being skipped.
            Assert.Throws<FormatException>(() => entry.FromXml(doc.DocumentElement));
        }

        [Fact]
        public void HRHandlerRes_ShipsItsMessageStrings()
        {
            // Looks up the base name HRHandlerRes in the library's assembly. GetString yields null
            // for a missing name, which the assertions reject.
            System.Resources.ResourceManager strings = new System.Resources.ResourceManager("HRHandlerRes", typeof(PlugInterface).Assembly);

            Assert.False(string.IsNullOrEmpty(strings.GetString("MISSING_FUNC")));
            Assert.False(string.IsNullOrEmpty(strings.GetString("MISSING_FUNC_TITLE")));
        }
    }
}
