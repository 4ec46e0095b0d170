using System;
using System.Drawing;
using System.Windows.Forms;

namespace CableProwler
{
    /// <summary>
    /// Asks whether the attached tester is an L version when it reports neither version C nor E.
    /// Yes sets m_deviceIsLVersion to 1 and No to 0; closing the dialog leaves it as it was.
    /// </summary>
    public class miniInfo : Form
    {
        public int m_deviceIsLVersion = -1;

        public miniInfo()
        {
            Label question = new Label();
            Button yes = new Button();
            Button no = new Button();
            question.Text = "Is the attached tester an L version?";
            question.Location = new Point(12, 12);
            question.AutoSize = true;
            yes.Text = "Yes";
            yes.Location = new Point(12, 44);
            yes.DialogResult = DialogResult.Yes;
            yes.Click += new EventHandler(delegate { m_deviceIsLVersion = 1; });
            no.Text = "No";
            no.Location = new Point(100, 44);
            no.DialogResult = DialogResult.No;
            no.Click += new EventHandler(delegate { m_deviceIsLVersion = 0; });
            Text = "Tester version";
            ClientSize = new Size(240, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            Controls.Add(question);
            Controls.Add(yes);
            Controls.Add(no);
        }
    }
}
