/*
 * Declares the members that AppPlugVoiceSplicerHandler forwards by reflection: file loading,
 * waveform segments, playlist playback, volume and rendering to a file. Unlike the file-format,
 * filter, stream-buffer and streamer handler interfaces, it does not inherit IDisposable.
 */
using System;

namespace ZalriDor.MorphVOX.PluginInterface
{
    public interface IAppPlugVoiceSplicerHandler
    {
        void SetActive(bool active);

        string GetOpenFilterList();
        string[] GetOpenFilterExtensions();
        string[] GetOutputFormats();
        string GetOutputSaveAsFilterList();
        string[] GetOutputPresets(string outputFormat);
        string[] GetSaveAsFilterExtensions();
        void LoadFile(int pluginID, string filename);
        void CancelLoadFile();
        long GetAudioTime(string filename);
        /// <summary>
        /// Results come back only through out parameters, so every implementation must assign all
        /// three before returning.
        /// </summary>
        void GetAudioFormat(out int bitDepth, out int channels, out double sampleRate);
        void FlushAudioGraphSegments();
        string GetAudioGraphSegment(string filename, int channelIndex, int sampleGraphSize, int startGraph, int endGraph);
        string GetAliasInfo();
        void PlayVoicePreview(Guid presetID);
        void SendPlaylist(string playlistStr);
        void PlayPlaylist(int pluginID, TimeSpan preferedStart, TimeSpan start, TimeSpan end, bool repeat);
        void StopPlaylist();
        void PausePlaylist();
        TimeSpan GetPlaylistPosition();
        void ToggleRepeat(bool repeat);
        /// <summary>
        /// These are ref rather than out parameters, so callers must initialise left and right
        /// before the call.
        /// </summary>
        void GetPostVolumeLevels(ref float left, ref float right);
        void SetVolume(float volume);
        void RenderToFile(string destinationFile, string fileTypeStr, string fileSettings, TimeSpan start, TimeSpan end, float volume);
        void CancelRenderToFile();
        float GetRenderProgress();
  }
}
