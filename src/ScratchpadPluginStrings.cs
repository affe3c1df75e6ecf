/*
 * Holds the plugin's user-facing texts as compile-time constants, so each caller gets the value
 * built in, and an edit here takes effect only in assemblies that are rebuilt against it.
 */
namespace NativeScratchpadPlugin
{
    /// <summary>
    /// The texts that the plugin shows the hub and its users.
    /// </summary>
    public static class ScratchpadPluginStrings
    {
        public const string Company = "Scratchpad plugin project";
        public const string Copyright = "Copyright (c) the Scratchpad plugin project";
        public const string Description = "A whiteboard to draw on with the mouse or several fingers.";
        public const string Name = "Scratchpad";
        /// <summary>
        /// Same text as Name but a separate constant, so the group caption can change without
        /// renaming the plugin.
        /// </summary>
        public const string GroupName = "Scratchpad";
        public const string LaunchScratchpad = "Launch Scratchpad";
        public const string CloseScratchpad = "Close Scratchpad";
        public const string ErrorMessage = "Scratchpad error";
        public const string LoadMessage = "Scratchpad plugin loaded";
    }
}
