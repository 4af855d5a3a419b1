/*
 * Declares what a disposable file conversion handler exposes: output formats, presets and voice
 * aliases, filter strings for open and save dialogs, a morph call that reports success as a bool,
 * and a way to cancel it.
 */
using System;

namespace ZalriDor.MorphVOX.PluginInterface
{
    /// <summary>
    /// Interface definition required to implement an audio file conversion object.
    /// </summary>
    public interface IAppPlugFileFormatHandler : IDisposable
    {
        string[] GetOutputFormats();

        string GetOutputSaveAsFilterList();

        string[] GetSaveAsFilterExtensions();

        string GetOpenFilterList();

        string[] GetOpenFilterExtensions();

        string[] GetOutputPresets(string outputFormat);

        string[] GetVoiceAlias();

        bool MorphFile(string voiceAlias, string srcFile, string dstFile, string fileType, string fileSettings, int callerID);

        void CancelMorph();
    }
}
