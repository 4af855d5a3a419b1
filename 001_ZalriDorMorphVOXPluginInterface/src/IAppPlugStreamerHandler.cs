/*
 * Declares a disposable streaming handler: open-dialog filters, streaming with pause, stop and
 * volume control, file preview, and a length query that returns both a bool and an out length.
 */
using System;

namespace ZalriDor.MorphVOX.PluginInterface
{
    /// <summary>
    /// Interface definition required to implement an audio streaming object.
    /// </summary>
    public interface IAppPlugStreamerHandler : IDisposable
    {
        string GetOpenFilterList();

        string[] GetOpenFilterExtensions();

        void StreamFile(int callerID, string fileName);

        void PauseStreaming();

        void StopStreaming();

        void SetVolume(double vol);

        double GetVolume();

        void PreviewFile(string fileName);

        void StopPreview();

        bool GetFileInformation(string fileName, out double length);
    }    
}
