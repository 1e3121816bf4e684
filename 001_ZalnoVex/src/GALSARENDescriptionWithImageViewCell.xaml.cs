/*
 * A list cell that shows a title and a value in two labels, adding " *" to the title while
 * IsRequired is true. Title and IsRequired both rebuild the title text from the stored title, so
 * they can be set in either order.
 */
using Xamarin.Forms;

namespace ZalnoVex
{
    public partial class GALSARENDescriptionWithImageViewCell : ViewCell
    {
        string _title;
        string _subtitle;
        bool _isRequired;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                _labelTitle.Text = _title;

                if (IsRequired)
                {
                    _labelTitle.Text += " *";
                }
            }
        }

        public string Subtitle
        {
            get
            {
                return _subtitle;
            }
            set
            {
                _subtitle = value;
                _labelValue.Text = _subtitle;
            }
        }

        public bool IsRequired
        {
            get
            {
                return _isRequired;
            }
            set
            {
                // Rebuilding from the stored title, not appending to the label, keeps the asterisk
                // single: true, false, true on "Name" gives "Name *".
                if (value != _isRequired)
                {
                    _isRequired = value;
                    _labelTitle.Text = _title;

                    if (_isRequired)
                    {
                        _labelTitle.Text += " *";
                    }
                }
            }
        }

        public GALSARENDescriptionWithImageViewCell()
        {
            // Must run before any property is set, since every setter writes to the labels.
            InitializeComponent();
            this.Tapped += (sender, e) =>
            {
            };
        }
    }
}
