using System;

namespace ZalriDor.MorphVOX.PluginInterface
{
    /// <summary>
    /// Interface definition required to implement an audio playback object.
    /// </summary>
    public interface IAppPlugStreamSoundBufferHandler : IDisposable
    {
        /// <summary>
        /// Plugin will start buffer the incoming streaming 
        /// </summary>
        void StartStreamBuffer(byte[] buffer, int callerID);

        /// <summary>
        /// Stop incoming streaming buffer 
        /// </summary>
        void StopStreamBuffer();

        /// <summary>
        /// Stop Buffer and play back the audio 
        /// </summary>
        void PreviewStreamBuffer(byte[] buffer);

        /// <summary>
        /// Callback from the plugin when the process recorded is being performed on 
        /// an asynchronous basis.
        /// </summary>
        /// <returns>true if it is playing in a separate thread or asynchronously.</returns>
        bool IsPlayingAsync();
    }
}
