using EMParameter.AuxiliaryConfig;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorriRa
{
    /// <summary>
    /// Shows ComboBoxMultiStyle in the light style, or in the dark one when started with the argument "dark".
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The host sets the flag before it creates any control.
            AuxiliaryConfig.auxiliaryParaConfig.auxiliaryParameter.bDarkStyle = args.Length > 0 && args[0] == "dark";

            var list = new ComboBoxMultiStyle { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 12), Width = 160 };
            list.Items.AddRange(new object[] { "Red", "Green", "Blue" });
            list.SelectedIndex = 1;
            var wheel = new ComboBoxMultiStyle { AllowWheel = true, Location = new Point(12, 48), Width = 160 };
            wheel.Items.AddRange(new object[] { "One", "Two", "Three" });
            var enabled = new CheckBox { Text = "Enabled", Checked = true, Location = new Point(12, 84) };
            enabled.CheckedChanged += (sender, e) => list.Enabled = wheel.Enabled = enabled.Checked;

            var form = new Form { Text = "ComboBoxMultiStyle", ClientSize = new Size(200, 120) };
            form.Controls.AddRange(new Control[] { list, wheel, enabled });
            Application.Run(form);
        }
    }
}
