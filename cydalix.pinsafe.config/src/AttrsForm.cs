using System.Windows.Forms;

namespace cydalix.pinsafe.config
{
    /// <summary>
    /// Edits the user attributes that a username is looked up by, as one line of text. OK keeps
    /// the edit and Cancel drops it.
    /// </summary>
    public partial class AttrsForm : Form
    {
        public AttrsForm()
        {
            InitializeComponent();
        }

        public string Attributes
        {
            get { return txtAttributes.Text; }
            set { txtAttributes.Text = value; }
        }
    }
}
