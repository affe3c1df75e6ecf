/*
 * Connects the scratchpad window to the plugin host. Load calls ScratchpadPluginInitialize, which
 * fills PluginInfo, builds one UI group holding the launch button, and creates MainWindow on the
 * application dispatcher with my_call_to_close subscribed to its CommandComplete. UIElementEvent
 * shows and maximizes or minimizes that window, and updateUI swaps the launch button for the close
 * button and back according to the static scratchpadActivated flag. Connect and disconnect events
 * keep the window's user list current, and the last disconnect clears the canvas, deletes the
 * saved PNG and resets the UI. MySettings carries three string settings to and from XML bytes.
 */
using Intel.CFC.Plugin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;

namespace NativeScratchpadPlugin
{
    /// <summary>
    /// Sets the XML name used for this type.
    /// </summary>
    [XmlType("MySettings")]
	public class MySettings
	{
		public string FromAddress { get; set; }
        public string Subject { get; set; }
        public string Smtp { get; set; }

		/// <summary>
		/// Serializes this object with XmlSerializer into a byte array; properties that are null
		/// are left out of the XML.
		/// </summary>
		public byte[] ToBytes()
		{
			var xs = new XmlSerializer(this.GetType());
			using (var ms = new MemoryStream())
			{
				xs.Serialize(ms, this);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Reverses ToBytes; a null array makes the MemoryStream constructor throw, and malformed
		/// XML still throws from the reader or Deserialize.
		/// </summary>
		public static MySettings FromBytes(byte[] data)
		{
			var xs = new XmlSerializer(typeof(MySettings));
			using (var ms = new MemoryStream(data))
			using (var reader = XmlReader.Create(ms))
			{
				// CanDeserialize checks the root element, so XML that holds some other type, a derived
				// class's included, gives null, not an exception.
				return xs.CanDeserialize(reader) ? xs.Deserialize(reader) as MySettings : null;
			}
		}
	}

    public class ScratchpadPlugin : CFCPlugin
    {
        /// <summary>
        /// The single window instance, created on the UI thread in ScratchpadPluginInitialize and
        /// reused for every launch.
        /// </summary>
        MainWindow m;
        PluginInfo pluginInfo;
        PluginUI UI;

        // element id's
        const string SCRATCHPAD = "00000000-0000-0000-0000-000000000015";
        /// <summary>
        /// Ids of the launch and close buttons; UIElementEvent compares them with
        /// e.ElementId.ToString(), which produces the same hyphenated form.
        /// </summary>
        const string CLOSE_SCRATCHPAD = "00000000-0000-0000-0000-000000000016";
        
        /// <summary>
        /// Launch button, removed from the group and added back to it by updateUI.
        /// </summary>
        static PluginUIElement wb;
        PluginUIElement closeScratchpad;
        
        /// <summary>
        /// Created with the object, so the group exists before initialization fills it; the host
        /// reaches it through UI.Groups.
        /// </summary>
        PluginUIElementGroup scratchpad = new PluginUIElementGroup();
        /// <summary>
        /// Static, so it is shared by every plugin instance; it is true while the scratchpad is
        /// showing.
        /// </summary>
        public static bool scratchpadActivated;

        public void ScratchpadPluginInitialize()
        {
            //Init plugin info
            pluginInfo = new PluginInfo();
            pluginInfo.Company = ScratchpadPluginStrings.Company;
            pluginInfo.Copyright = ScratchpadPluginStrings.Copyright;
            pluginInfo.Description = ScratchpadPluginStrings.Description;
            pluginInfo.Id = new Guid("0d4066e0-5f56-4423-9f6e-87207910ddd4");
            pluginInfo.Name = ScratchpadPluginStrings.Name;

            //init UI
            UI = new PluginUI();
            UI.pluginInfo = pluginInfo;
            UI.Groups = new List<PluginUIElementGroup>();

            scratchpad.GroupName = ScratchpadPluginStrings.GroupName;
            scratchpad.Description = ScratchpadPluginStrings.Description;
            // The group image and the launch button both load scratchpad.png from the assembly's
            // resources.
            scratchpad.ImageBytes = ResourceToBytes(new Uri("/ScratchpadPlugin;component/scratchpad.png", UriKind.Relative));
            scratchpad.UIElements = new List<PluginUIElement>();
            wb = new PluginUIElement(new Guid(SCRATCHPAD), UIElementType.PushButton, ScratchpadPluginStrings.LaunchScratchpad, "", ResourceToBytes(new Uri("/ScratchpadPlugin;component/scratchpad.png", UriKind.Relative)));
            closeScratchpad = new PluginUIElement(new Guid(CLOSE_SCRATCHPAD), UIElementType.PushButton, ScratchpadPluginStrings.CloseScratchpad, "", ResourceToBytes(new Uri("/ScratchpadPlugin;component/close.png", UriKind.Relative)));
            // Only the launch button starts in the group; updateUI adds the close button after a
            // launch.
            scratchpad.UIElements.Add(wb);
            UI.Groups.Add(scratchpad);

            // The window is built through Application.Current.Dispatcher, so it belongs to the UI
            // thread, and later calls that touch it go through the same dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
            {

                //Call our WPF window constructor.
                m = new MainWindow();

                //Tie our events to the plugin event CommandComplete.
                try
                {

                    // my_call_to_close runs when the window's own close button raises
                    // CommandComplete.
                    m.CommandComplete += new System.EventHandler(my_call_to_close);

                }
                catch (Exception ex)
                {
                    LogMessage(ScratchpadPluginStrings.ErrorMessage, ex);
                }

            }));
        }


        /// <summary>
        /// Reads a pack-URI resource fully into memory; both streams are disposed once the bytes
        /// are returned.
        /// </summary>
        private byte[] ResourceToBytes(Uri uri)
        {
            using (Stream stream = System.Windows.Application.GetResourceStream(uri).Stream)
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Handles MainWindow.CommandComplete; the window has already minimized itself, so only the
        /// flag and the buttons change.
        /// </summary>
        public void my_call_to_close(object sender, EventArgs e)
        {
            // the minimize button on the scratchpad was pressed
            try
            {
                scratchpadActivated = false;
                updateUI(scratchpadActivated);
            }
            catch (Exception ex)
            {
                LogMessage(ScratchpadPluginStrings.ErrorMessage, ex);
            }
        }
        public override string GetHubText()
        {   // call happens when our plugin fires the FireHubTextUpdated event
            return "";
        }

        public override PluginInfo GetPluginInfo()
        {   // call happens when a plugin connects
            return this.pluginInfo;
        }
        
        public override PluginUI GetUI(UserEventArgs e)
        {   //call happens when a plugin connects
            return this.UI;
        }
        /// <summary>
        /// Any failure during initialization is logged rather than thrown, which can leave the
        /// plugin partly initialized.
        /// </summary>
        public override void Load()
        {
            try
            {

                this.ScratchpadPluginInitialize();
                LogMessage(ScratchpadPluginStrings.LoadMessage);

            }
            catch (Exception ex)
            {
                LogMessage(ScratchpadPluginStrings.ErrorMessage, ex);
            }

        }

        /// <summary>
        /// Keeps one of the two buttons in the group: the launch button when inactive and the close
        /// button when active. The Contains checks make a repeated call with the same state leave
        /// the list unchanged.
        /// </summary>
        private void updateUI(bool scratchpadActivated)
        {   // update UI elements when the Scratchpad button is clicked/pressed
            if(scratchpadActivated == true)
            {
                try
                {
                    if (scratchpad.UIElements.Contains(wb) == true)
                    {
                        scratchpad.UIElements.Remove(wb);
                    }
                    if (scratchpad.UIElements.Contains(closeScratchpad) == false)
                    {
                        scratchpad.UIElements.Add(closeScratchpad);
                    }
                }
                catch (Exception ex)
                {
                    LogMessage(ScratchpadPluginStrings.ErrorMessage, ex);
                }
            }
            else
            {
                try
                {
                    if (scratchpad.UIElements.Contains(wb) == false)
                    {
                        scratchpad.UIElements.Add(wb);
                    }
                    if (scratchpad.UIElements.Contains(closeScratchpad) == true)
                    {
                        scratchpad.UIElements.Remove(closeScratchpad);
                    }
                }
                catch (Exception ex)
                {
                    LogMessage(ScratchpadPluginStrings.ErrorMessage, ex);
                }
            }
            // Runs after either branch, even one that logged an error, so the host is told to
            // refresh and whether the hub background is transparent.
            FireUIUpdated();
            FireIsHubBackgroundTransparent(scratchpadActivated);
        }

        public override void UIElementEvent(UIEventArgs e)
        {   // action to take when a UI element is clicked
            // Ids that match neither constant are ignored.
            if (e.ElementId.ToString() == SCRATCHPAD)
            {
                scratchpadActivated = true;
                // Invoke blocks until the window is shown and maximized, so updateUI runs after
                // the window has changed.
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    m.Show();
                    m.WindowState = System.Windows.WindowState.Maximized;
                }));
                updateUI(scratchpadActivated);
            }
            else if (e.ElementId.ToString() == CLOSE_SCRATCHPAD)
            {
                scratchpadActivated = false;
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    m.WindowState = System.Windows.WindowState.Minimized;
                }));
                updateUI(scratchpadActivated);
            }

        }
        public override void UnLoad()
        {   // unload our plugin, when needed
            
        }
        public override void UserConnected(UserEventArgs e)
        {   // action to take when a user connects
            try
            {
                // addUsers runs on the window's thread because the window owns the list.
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    m.addUsers(e.TargetUser.Name);
                }));
            }
            catch (Exception ex)
             {
                LogMessage(ScratchpadPluginStrings.ErrorMessage, ex);
             }
        

}

/// <summary>
/// Removes the departing name; when no users remain it resets the flag, the transparency, the
/// strokes, the temp PNG, the window state and the user list, then the buttons.
/// </summary>
public override void UserDisconnected(UserEventArgs e)
        {   //action to take when a user disconnects
            
            m.removeUsers(e.TargetUser.Name);
            if (e.CurrentUsers.Count == 0)
            {
                scratchpadActivated = false;
                this.FireIsHubBackgroundTransparent(false);
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    m.canvas.Children.Clear();
                    m.deleteImage();
                    m.WindowState = WindowState.Minimized;
                    m.clearAllUsers();

                }));
                // updateUI sends transparency false again, after the direct call above.
                updateUI(scratchpadActivated);
            }

        
        }

        /// <summary>
        /// Presentation start and end need no action here.
        /// </summary>
        public override void UserPresentationEnd(UserEventArgs e)
        {
        }
        public override void UserPresentationStart(UserEventArgs e)
                {
        }
    }
}
