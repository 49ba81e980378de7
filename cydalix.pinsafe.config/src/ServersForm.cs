using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.cydalix.pinsafe;

namespace cydalix.pinsafe.config
{
    /// <summary>
    /// The list of authentication servers beside the configuration form. Choosing a server makes it
    /// the active one in the Sentry tab; Add and Delete change the list through the form. Closing
    /// only hides it, so the form can show it again.
    /// </summary>
    public partial class ServersForm : Form
    {
        private readonly ConfigForm configForm;

        public ServersForm(ConfigForm configForm)
        {
            InitializeComponent();
            this.configForm = configForm;
        }

        /// <summary> Shows the servers and selects the active one. </summary>
        public void SetList(List<ServerSettings> servers, int activeIndex)
        {
            lstServers.Items.Clear();
            foreach (ServerSettings server in servers)
            {
                lstServers.Items.Add(server.Server + ":" + server.Port + "/" + server.Context);
            }
            if (activeIndex >= 0 && activeIndex < lstServers.Items.Count)
            {
                lstServers.SelectedIndex = activeIndex;
            }
        }

        void LstServersSelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstServers.SelectedIndex >= 0)
            {
                configForm.ActiveServerId = lstServers.SelectedIndex;
            }
        }

        void BtnAddClick(object sender, EventArgs e)
        {
            configForm.AddServer();
            SetList(configForm.Servers, configForm.ActiveServerId);
        }

        void BtnDeleteClick(object sender, EventArgs e)
        {
            configForm.DeleteServer(lstServers.SelectedIndex);
        }

        void ServersFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
