// Stand-in for Microsoft.VisualBasic.Interaction.InputBox (not in Debian's Mono): a small WinForms prompt
// with a label, a text box, OK and Cancel. OK returns the text; Cancel or closing returns "".
using System.Windows.Forms;

namespace Microsoft.VisualBasic
{
    public static class Interaction
    {
        public static string InputBox(string Prompt, string Title = "", string DefaultResponse = "", int XPos = -1, int YPos = -1)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = Prompt, Left = 12, Top = 12, Width = 300 };
                TextBox textBox = new TextBox { Text = DefaultResponse, Left = 12, Top = 40, Width = 300 };
                Button ok = new Button { Text = "OK", Left = 156, Top = 72, DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "Cancel", Left = 237, Top = 72, DialogResult = DialogResult.Cancel };
                form.Text = Title;
                form.ClientSize = new System.Drawing.Size(324, 106);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                // XPos and YPos are used as pixels here, while the Visual Basic InputBox takes
                // them in twips; either being negative centers the dialog.
                form.StartPosition = XPos < 0 || YPos < 0 ? FormStartPosition.CenterScreen : FormStartPosition.Manual;
                form.Location = new System.Drawing.Point(XPos, YPos);
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? textBox.Text : "";
            }
        }
    }
}
