// Stand-in for the hub's plugin SDK, written from the plugin's calls. The hub is a host program
// and is not rebuilt: this holds only the members that the plugin uses, so its code can run.
using System;
using System.Collections.Generic;

namespace Intel.CFC.Plugin
{
    public abstract class CFCPlugin
    {
        public abstract string GetHubText();
        public abstract PluginInfo GetPluginInfo();
        public abstract PluginUI GetUI(UserEventArgs e);
        public abstract void Load();
        public abstract void UIElementEvent(UIEventArgs e);
        public abstract void UnLoad();
        public abstract void UserConnected(UserEventArgs e);
        public abstract void UserDisconnected(UserEventArgs e);
        public abstract void UserPresentationStart(UserEventArgs e);
        public abstract void UserPresentationEnd(UserEventArgs e);

        public void LogMessage(string message)
        {
            Console.WriteLine(message);
        }

        public void LogMessage(string message, Exception ex)
        {
            Console.WriteLine(message + ": " + ex);
        }

        /// <summary>
        /// In this stub, this only prints a line and nothing refetches the UI, so GetUI runs only
        /// when the caller calls it directly.
        /// </summary>
        public void FireUIUpdated()
        {
            Console.WriteLine("Hub: refetch the plugin's UI");
        }

        public void FireIsHubBackgroundTransparent(bool transparent)
        {
            Console.WriteLine("Hub: make the background " + (transparent ? "transparent" : "opaque"));
        }
    }

    public class PluginInfo
    {
        public string Company { get; set; }
        public string Copyright { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public Guid Id { get; set; }
    }

    public class PluginUI
    {
        public PluginInfo pluginInfo { get; set; }
        public List<PluginUIElementGroup> Groups { get; set; }
    }

    public class PluginUIElementGroup
    {
        public string GroupName { get; set; }
        public string Description { get; set; }
        public byte[] ImageBytes { get; set; }
        public List<PluginUIElement> UIElements { get; set; }
    }

    public enum UIElementType
    {
        PushButton
    }

    public class PluginUIElement
    {
        /// <summary>
        /// This stub keeps only the id and drops the type, text, tooltip and image, so no button
        /// label or icon can be read back.
        /// </summary>
        public PluginUIElement(Guid id, UIElementType type, string text, string tooltip, byte[] imageBytes)
        {
            Id = id;
        }

        public Guid Id { get; private set; }
    }

    public class UIEventArgs : EventArgs
    {
        public Guid ElementId { get; set; }
    }

    public class User
    {
        public string Name { get; set; }
    }

    public class UserEventArgs : EventArgs
    {
        public User TargetUser { get; set; }
        public List<User> CurrentUsers { get; set; }
    }
}
