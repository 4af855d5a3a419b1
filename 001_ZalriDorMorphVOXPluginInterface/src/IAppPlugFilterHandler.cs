using System;
using System.Collections.Generic;

namespace ZalriDor.MorphVOX.PluginInterface
{
    /// <summary>
    /// Contract for the effect filter graph. Every call is scoped by pluginID, the ID of the plugin
    /// managing that graph. Individual filters are addressed by the uniqueID given to them in
    /// AddFilter. On LoadFilterModule and UnloadFilterModule, a callerID of -1 means no completion
    /// callback. Status is two-step: UpdateFilterStatus starts a request, and CheckFilterStatus
    /// returns true once it has completed. Gain and mix values, per filter or master, lie between 0
    /// and 1. GetPostVSTValues reports 0.0 for quiet up to 1.0 for loud. AddFilter takes its
    /// connection lists by ref, so the implementation may replace them, and a -1 entry leaves that
    /// connection at its default behaviour. The master bypass, gain and mix setters apply to the
    /// whole graph rather than to one uniqueID. GetAliasInfo returns nothing, so any alias data has
    /// to reach the caller some other way. SetPresetDirtyFlag forces the preset to count as
    /// changed.
    /// </summary>
    public interface IAppPlugFilterHandler : IDisposable
    {
        /// <summary>
        /// Load the filter module.
        /// </summary>
        /// <param name="pluginID">plugin id that will be used to manage the filter graph</param>
        /// <param name="hostHandle">handle of the hosting object</param>
        /// <param name="filename">The filter file name.</param>
        /// <param name="callerID">ID to be dispatched back when requesting graph building completion event, -1 to indicate no callback.</param>
        /// <returns>True of file was loaded ok.</returns>
        bool LoadFilterModule(Guid pluginID, IntPtr hostHandle, String filename, int callerID);

        /// <summary>
        /// Unload the filter module.
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="filename">The filter file name.</param>
        /// <param name="callerID">ID to be dispatched back when requesting graph building completion event, -1 to indicate no callback.</param>
        /// <returns>True of the filter was unloaded ok.</returns>
        bool UnloadFilterModule(Guid pluginID, String filename, int callerID);

        /// <summary>
        /// Set the filter active state.
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="active">set to true to activate the filters</param>
        void SetFilterActive(Guid pluginID, bool active);

        /// <summary>
        /// Add a filter to the filter sequence list.
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="index">position to insert the filter at (from 0)</param>
        /// <param name="srcPins">The number of source pins on the plugin</param>
        /// <param name="dstPins">The number of destination pins on the plugin</param>
        /// <param name="uniqueID">unique index to identify the filter in the application</param>
        /// <param name="bypass">true if the filter should start in bypass mode</param>
        /// <param name="inputConnections">if specified the plugins input is connected to the specified input connections, -1 indicates default behaviour</param>
        /// <param name="outputConnections">if specified the plugins output is connected to the specified output connections, -1 indicates default behaviour</param>
        /// <returns>True if add was successful.</returns>
        bool AddFilter(Guid pluginID, int index, int srcPins, int dstPins, int uniqueID, bool bypass, ref List<int> inputConnections, ref List<int> outputConnections);

        /// <summary>
        /// Remove all the filters from the filter sequence list.
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        void RemoveAllFilters(Guid pluginID);

        /// <summary>
        /// Request a status update from all the filters in the graph.
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        void UpdateFilterStatus(Guid pluginID);

        /// <summary>
        /// Check to see whether or not status update request has completed.
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <returns>True if complete</returns>
        bool CheckFilterStatus(Guid pluginID);

        /// <summary>
        /// Change the bypass state of the given filter
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="uniqueID">unique index to identify the filter in the application</param>
        /// <param name="bypass">true if the filter is in bypass mode, false if not</param>
        void ToggleVSTBypass(Guid pluginID, int uniqueID, bool bypass);

        /// <summary>
        /// Chanmge the gain level of a filter
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="uniqueID">unique index to identify the filter in the application</param>
        /// <param name="gain">single value between 0 and 1</param>
        void SetVSTGain(Guid pluginID, int uniqueID, float gain);

        /// <summary>
        /// Chanmge the mix level of a filter
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="uniqueID">unique index to identify the filter in the application</param>
        /// <param name="mix">single value between 0 and 1</param>
        void SetVSTMix(Guid pluginID, int uniqueID, float mix);

        /// <summary>
        /// Change the bypass state of the entire filter graph
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="bypass">true if the filter is in bypass mode, false if not</param>
        void SetVSTMasterBypass(Guid pluginID, bool bypass);

        /// <summary>
        /// Chanmge the gain level of the entire filter graph
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="gain">single value between 0 and 1</param>
        void SetVSTMasterGain(Guid pluginID, float gain);

        /// <summary>
        /// Chanmge the mix level of the entire filter graph
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="mix">single value between 0 and 1</param>
        void SetVSTMasterMix(Guid pluginID, float mix);

        /// <summary>
        /// Request the VST processed values.
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        /// <param name="left">left channel value (0.0 quiet - 1.0 loud)</param>
        /// <param name="right">right channel value (0.0 quiet - 1.0 loud)</param>
        void GetPostVSTValues(Guid pluginID, ref float left, ref float right);

        /// <summary>
        /// Request Alias info.
        /// </summary>
        void GetAliasInfo(Guid pluginID);

        /// <summary>
        /// Force change detected
        /// </summary>
        /// <param name="pluginID">The plugin ID that is managing the filter graph.</param>
        void SetPresetDirtyFlag(Guid pluginID);

    }
}
