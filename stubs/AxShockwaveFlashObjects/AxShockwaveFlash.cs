// Stands in for the Flash player ActiveX wrapper (AxShockwaveFlashObjects): no movie is played; the
// control shows the movie's file name and the variables set on it, and each variable whose name a
// user clicks in the list is sent back as an FSCommand, as a button in the movie would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class _IShockwaveFlashEvents_FSCommandEvent
    {
        public _IShockwaveFlashEvents_FSCommandEvent(string command, string args) { this.command = command; this.args = args; }
        public string command;
        public string args;
    }

    public delegate void _IShockwaveFlashEvents_FSCommandEventHandler(object sender, _IShockwaveFlashEvents_FSCommandEvent e);

    public class AxShockwaveFlash : Control
    {
        private readonly Label mMovieLabel = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly ListView mVariables = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly Dictionary<string, ListViewItem> mItems = new Dictionary<string, ListViewItem>();

        public AxShockwaveFlash()
        {
            mVariables.Columns.Add("Variable", 200);
            mVariables.Columns.Add("Value", 300);
            mVariables.ItemActivate += (s, e) =>
            {
                if (mVariables.SelectedItems.Count > 0)
                    FSCommand?.Invoke(this, new _IShockwaveFlashEvents_FSCommandEvent(mVariables.SelectedItems[0].Text, mVariables.SelectedItems[0].SubItems[1].Text));
            };
            Controls.Add(mVariables);
            Controls.Add(mMovieLabel);
        }

        public string Movie { get; set; }

        public event _IShockwaveFlashEvents_FSCommandEventHandler FSCommand;

        public void LoadMovie(int layer, string url)
        {
            Movie = url;
            mMovieLabel.Text = Path.GetFileName(url);
        }

        public void SetVariable(string name, string value)
        {
            if (!mItems.TryGetValue(name, out var item))
            {
                item = new ListViewItem(new[] { name, "" });
                mItems[name] = item;
                mVariables.Items.Add(item);
            }
            item.SubItems[1].Text = value;
        }

        public string GetVariable(string name) => mItems.TryGetValue(name, out var item) ? item.SubItems[1].Text : null;
    }
}
