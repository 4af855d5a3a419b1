/*
 * Declares callback signatures for morph completion and cancellation, load completion and
 * percentage progress, each receiving the sender.
 */
namespace ZalriDor.MorphVOX.PluginInterface
{
    public delegate void MorphCompleteHandler(object sender, bool hasError, string errMsg);

    public delegate void MorphCancelledHandler(object sender);

    public delegate void LoadCompleteHandler(object sender, bool hasError, string errMsg);

    public delegate void ProgressHandler(object sender, int percent);
}
