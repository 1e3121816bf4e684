/*
 * Shows a title in a cell label, adding " *" after it while the cell is marked required; both
 * properties rebuild the label text from the stored title.
 */
using Xamarin.Forms;

namespace ZalnoVex
{
    public partial class GALSARENSelectImageViewCell : ViewCell
    {
        string _title;
        public string Title {
            get { return _title; }
            set { _title = value;
                  _labelTitle.Text = _title;
                  if (IsRequired)
                      _labelTitle.Text = _labelTitle.Text + " *";
            } 
        }

        bool _isRequired;
        public bool IsRequired
        {
            get { return _isRequired; }
            // Rebuilding from _title rather than from the current label text keeps the star from
            // doubling: "Name" becomes "Name *", then "Name" again.
            set { if (value != _isRequired)
                  {
                    _isRequired = value;
                    _labelTitle.Text = _title;
                    if (_isRequired)
                        _labelTitle.Text = _labelTitle.Text + " *";
                  }
            }
        }


        public GALSARENSelectImageViewCell()
        {
            InitializeComponent();

        }
    }
}
