// Plays the hub's part: owns the WPF Application, loads the plugin, connects one user and presses
// the launch button, as the hub would. The window's own buttons do the rest.
using System;
using System.Collections.Generic;
using System.Windows;
using Intel.CFC.Plugin;
using NativeScratchpadPlugin;

namespace Hub
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application app = new Application();
            ScratchpadPlugin plugin = new ScratchpadPlugin();
            plugin.Load();

            User user = new User { Name = "Guest" };
            UserEventArgs connected = new UserEventArgs { TargetUser = user, CurrentUsers = new List<User> { user } };
            plugin.UserConnected(connected);

            // The first element of the first group is the launch button.
            plugin.UIElementEvent(new UIEventArgs { ElementId = plugin.GetUI(connected).Groups[0].UIElements[0].Id });
            app.Run();
        }
    }
}
