/*
 * Adapts any object to IAppPlugVoiceSplicerHandler by late binding. Each interface method looks up
 * a method of the same name on the runtime type of the object stored through Reference and calls
 * it with InvokeMember. It packs the arguments into an object array and casts or unboxes whatever
 * comes back. Nothing is checked at compile time, so the target must expose matching names,
 * parameter lists and return types. Reference has to be assigned before the first call, and
 * Dispose leaves the target alone.
 */
using System;
using System.Reflection;

namespace ZalriDor.MorphVOX.PluginInterface
{
    public class AppPlugVoiceSplicerHandler : IAppPlugVoiceSplicerHandler
    {
        /// <summary>
        /// The late-bound target; it stays null until Reference is set, and until then every
        /// forwarding method fails on m_reference.GetType() with a NullReferenceException.
        /// </summary>
        object m_reference = null;

        public AppPlugVoiceSplicerHandler()
        {
        }

        /// <summary>
        /// Write-only setter that can be reassigned at any time; later calls go to the new object
        /// with no check that it has the expected methods.
        /// </summary>
        public object Reference
        {
            set { m_reference = value; }
        }

        public void Dispose()
        {
            // Nothing, don't dispose of the main app.
        }

        public void SetActive(bool active)
        {
            object[] args = { active };
            // InvokeMember resolves SetActive by name on the target's own type; if nothing matches
            // it throws MissingMethodException, and an exception inside the target reaches the
            // caller wrapped in TargetInvocationException.
            m_reference.GetType().InvokeMember("SetActive",
               BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public string GetOpenFilterList()
        {
            return (string)m_reference.GetType().InvokeMember("GetOpenFilterList",
               BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public string[] GetOpenFilterExtensions()
        {
            // A reference-type cast: a null return from the target passes through as null, but a
            // return of any other type throws InvalidCastException.
            return (string[])m_reference.GetType().InvokeMember("GetOpenFilterExtensions",
               BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public string GetOutputSaveAsFilterList()
        {
            return (string)m_reference.GetType().InvokeMember("GetOutputSaveAsFilterList",
               BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public string[] GetSaveAsFilterExtensions()
        {
            return (string[])m_reference.GetType().InvokeMember("GetSaveAsFilterExtensions",
               BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public string[] GetOutputFormats()
        {
            return (string[])m_reference.GetType().InvokeMember("GetOutputFormats",
               BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public string[] GetOutputPresets(string outputFormat)
        {
            object[] args = { outputFormat };
            return (string[])m_reference.GetType().InvokeMember("GetOutputPresets",
               BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void LoadFile(int pluginID, string filename)
        {
            object[] args = { pluginID, filename };
            m_reference.GetType().InvokeMember("LoadFile",
               BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void CancelLoadFile()
        {
            m_reference.GetType().InvokeMember("CancelLoadFile",
               BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public long GetAudioTime(string filename)
        {
            object[] args = { filename };
            // Unboxing needs the exact boxed type, so the target must return a long; a boxed int
            // such as 5 throws InvalidCastException here, and a null return throws
            // NullReferenceException.
            return (long)m_reference.GetType().InvokeMember("GetAudioTime",
               BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void GetAudioFormat(out int bitDepth, out int channels, out double sampleRate)
        {
            // The three empty slots receive the target's out values, because reflection copies
            // them back into args after the call, and the casts below read them from there.
            object[] args = new object[3];
            m_reference.GetType().InvokeMember("GetAudioFormat",
               BindingFlags.InvokeMethod, null, m_reference, args);
            // The slots must hold exactly an int, an int and a double, in that order; a float
            // sample rate would fail its cast.
            bitDepth = (int)args[0];
            channels = (int)args[1];
            sampleRate = (double)args[2];
        }

        public void FlushAudioGraphSegments()
        {
            m_reference.GetType().InvokeMember("FlushAudioGraphSegments",
               BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public string GetAudioGraphSegment(string filename, int channelIndex, int sampleGraphSize, int startGraph, int endGraph)
        {
            object[] args = { filename, channelIndex, sampleGraphSize, startGraph, endGraph };
            return (string)m_reference.GetType().InvokeMember("GetAudioGraphSegment",
               BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public string GetAliasInfo()
        {
            return (string)m_reference.GetType().InvokeMember("GetAliasInfo",
               BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public void PlayVoicePreview(Guid presetID)
        {
            object[] args = { presetID };
            m_reference.GetType().InvokeMember("PlayVoicePreview", BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void SendPlaylist(string playlistStr)
        {
            object[] args = { playlistStr };
            m_reference.GetType().InvokeMember("SendPlaylist", BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void PlayPlaylist(int pluginID, TimeSpan preferredStart, TimeSpan start, TimeSpan end, bool repeat)
        {
            // Arguments are matched by position, so the target's PlayPlaylist must take pluginID,
            // preferredStart, start, end and repeat in this same order.
            object[] args = { pluginID, preferredStart, start, end, repeat };
            m_reference.GetType().InvokeMember("PlayPlaylist", BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void StopPlaylist()
        {
            m_reference.GetType().InvokeMember("StopPlaylist", BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public void PausePlaylist()
        {
            m_reference.GetType().InvokeMember("PausePlaylist", BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public TimeSpan GetPlaylistPosition()
        {
            return (TimeSpan)m_reference.GetType().InvokeMember("GetPlaylistPosition", BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public void ToggleRepeat(bool repeat)
        {
            object[] args = { repeat };
            m_reference.GetType().InvokeMember("ToggleRepeat", BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void GetPostVolumeLevels(ref float left, ref float right)
        {
            // The incoming left and right are not copied into args, so the target's ref parameters
            // start at zero, because reflection passes a default for a null value-type argument.
            // After the call the written values are read back from args[0] and args[1].
            object[] args = new object[2];
            m_reference.GetType().InvokeMember("GetPostVolumeLevels", BindingFlags.InvokeMethod, null, m_reference, args);
            left = (float)args[0];
            right = (float)args[1];
        }

        public void SetVolume(float volume)
        {
            object[] args = { volume };
            m_reference.GetType().InvokeMember("SetVolume", BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void RenderToFile(string destinationFile, string fileTypeStr, string fileSettings, TimeSpan start, TimeSpan end, float volume)
        {
            object[] args = { destinationFile, fileTypeStr, fileSettings, start, end, volume };
            m_reference.GetType().InvokeMember("RenderToFile", BindingFlags.InvokeMethod, null, m_reference, args);
        }

        public void CancelRenderToFile()
        {
            m_reference.GetType().InvokeMember("CancelRenderToFile", BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }

        public float GetRenderProgress()
        {
            // The boxed result must be exactly a float; a double progress value such as 0.5 would
            // throw InvalidCastException on unboxing.
            return (float)m_reference.GetType().InvokeMember("GetRenderProgress", BindingFlags.InvokeMethod, null, m_reference, new object[0]);
        }
    }         
}
