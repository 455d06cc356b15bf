/*
 * Tests ComboBoxMultiStyle through a subclass that exposes its protected message and draw hooks,
 * so messages and item draws can be fed in directly. Each test sets the static dark-style flag
 * before it builds a combo, then checks colours, draw mode and wheel handling. Drawing is checked
 * by sampling pixels, either from an off-screen bitmap or from a screen capture of a shown form.
 */
using EMParameter.AuxiliaryConfig;
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace NorriRa.Tests
{
    public class ComboBoxMultiStyleTests : IDisposable
    {
        /// <summary>
        /// Exists only to reach the protected WndProc and OnDrawItem from test code.
        /// </summary>
        class TestCombo : ComboBoxMultiStyle
        {
            public void Send(ref Message m) { WndProc(ref m); }
            public void Draw(DrawItemEventArgs e) { OnDrawItem(e); }
        }

        // bDarkStyle is static: each test leaves it false again.
        public void Dispose()
        {
            // xUnit makes a new class instance per test and disposes it afterwards, so this runs
            // after every test, including failing ones.
            AuxiliaryConfig.auxiliaryParaConfig.auxiliaryParameter.bDarkStyle = false;
        }

        static TestCombo Create(bool dark)
        {
            // Set before the constructor runs, because the dark test checks DrawMode and colours
            // straight after construction, with nothing set in between.
            AuxiliaryConfig.auxiliaryParaConfig.auxiliaryParameter.bDarkStyle = dark;
            var combo = new TestCombo();
            combo.Items.AddRange(new object[] { "Red", "Green", "Blue" });
            return combo;
        }

        [Fact]
        public void LightStyleIsAPlainComboBox()
        {
            var combo = Create(false);
            Assert.Equal(DrawMode.Normal, combo.DrawMode);
            Assert.Equal(SystemColors.Window, combo.BackColor);
            Assert.Equal(SystemColors.WindowText, combo.ForeColor);
            combo.SelectedIndex = 1;
            Assert.Equal("Green", combo.SelectedItem);
            combo.Text = "typed";
            Assert.Equal("typed", combo.Text);
        }

        [Fact]
        public void WheelMovesTheSelectionOnlyWhenAllowed()
        {
            var combo = Create(false);
            combo.SelectedIndex = 1;
            // The -120 is shifted 16 bits into the high word of wParam; lParam is zero.
            var wheel = Message.Create(combo.Handle, 0x20A, (IntPtr)(-120 << 16), IntPtr.Zero);
            combo.Send(ref wheel);
            // Sent once while AllowWheel is still false, so the unchanged index shows the message
            // was not acted on.
            Assert.Equal(1, combo.SelectedIndex);
            combo.AllowWheel = true;
            combo.Send(ref wheel);
            Assert.NotEqual(1, combo.SelectedIndex);
        }

        [Fact]
        public void DarkStyleSetsColoursAndFollowsEnabled()
        {
            var combo = Create(true);
            Assert.Equal(DrawMode.OwnerDrawFixed, combo.DrawMode);
            Assert.Equal(Color.FromArgb(50, 50, 50), combo.BackColor);
            Assert.Equal(Color.White, combo.ForeColor);
            combo.Enabled = false;
            Assert.Equal(Color.FromArgb(38, 38, 38), combo.BackColor);
            Assert.Equal(Color.FromArgb(102, 102, 102), combo.ForeColor);
            combo.Enabled = true;
            Assert.Equal(Color.FromArgb(50, 50, 50), combo.BackColor);
            Assert.Equal(Color.White, combo.ForeColor);
        }

        /// <summary>
        /// Returns the pixel at (95, 10) after one item draw onto a 100×20 bitmap.
        /// </summary>
        static Color DrawnAt(TestCombo combo, int index, DrawItemState state, DrawItemEventHandler handler = null)
        {
            using (var bitmap = new Bitmap(100, 20))
            using (var g = Graphics.FromImage(bitmap))
            {
                // Magenta is never drawn by the combo, so finding it afterwards means nothing was
                // painted at the sampled pixel.
                g.Clear(Color.Magenta);
                // Adding or removing a null handler does nothing in C#, so the default argument
                // just skips the extra handler.
                combo.DrawItem += handler;
                combo.Draw(new DrawItemEventArgs(g, combo.Font, new Rectangle(0, 0, 100, 20), index, state));
                combo.DrawItem -= handler;
                return bitmap.GetPixel(95, 10);
            }
        }

        [Fact]
        public void DarkItemsHighlightOnlyTheNamedStates()
        {
            var combo = Create(true);
            var flags = DrawItemState.NoAccelerator | DrawItemState.NoFocusRect | DrawItemState.Selected;
            var highlight = Color.FromArgb(116, 130, 125).ToArgb();
            // The highlight appears only when NoAccelerator, NoFocusRect and Selected are all set,
            // with or without Focus; Selected alone gets the normal dark background.
            Assert.Equal(highlight, DrawnAt(combo, 0, flags).ToArgb());
            Assert.Equal(highlight, DrawnAt(combo, 0, flags | DrawItemState.Focus).ToArgb());
            Assert.Equal(Color.FromArgb(50, 50, 50).ToArgb(), DrawnAt(combo, 0, DrawItemState.Selected).ToArgb());
            // Index -1 is expected to leave the bitmap untouched.
            Assert.Equal(Color.Magenta.ToArgb(), DrawnAt(combo, -1, flags).ToArgb());
            combo.Enabled = false;
            Assert.Equal(Color.FromArgb(38, 38, 38).ToArgb(), DrawnAt(combo, 0, DrawItemState.None).ToArgb());
            // The red fill must survive at the sampled pixel, so a subscribed handler's drawing is
            // expected to end up on top.
            Assert.Equal(Color.Red.ToArgb(), DrawnAt(combo, 0, DrawItemState.None, (s, e) => e.Graphics.FillRectangle(Brushes.Red, e.Bounds)).ToArgb());
        }

        /// <summary>
        /// Counts exact white pixels in the columns from fromX up to, but not including, toX, over
        /// the full height.
        /// </summary>
        static int WhitePixels(Bitmap shot, int fromX, int toX)
        {
            int count = 0;
            for (int x = fromX; x < toX; x++)
                for (int y = 0; y < shot.Height; y++)
                    if (shot.GetPixel(x, y).ToArgb() == Color.White.ToArgb())
                        count++;
            return count;
        }

        static void Pump()
        {
            // About 400 ms of message processing, so the shown form has painted before the screen
            // is captured.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        static Bitmap Screenshot(Control control)
        {
            // CopyFromScreen reads whatever is on screen at that spot, so the form must be shown
            // and not covered by another window.
            var shot = new Bitmap(control.Width, control.Height);
            using (var g = Graphics.FromImage(shot))
                g.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, control.Size);
            return shot;
        }

        [Fact]
        public void DarkBoxIsPaintedOverTheNativeOne()
        {
            var selected = Create(true);
            selected.DropDownStyle = ComboBoxStyle.DropDownList;
            selected.SelectedIndex = 1;
            var empty = Create(true);
            empty.DropDownStyle = ComboBoxStyle.DropDownList;
            // Placed below the first combo so the two captures do not overlap.
            empty.Top = 40;
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(20, 20) })
            {
                form.Controls.AddRange(new Control[] { selected, empty });
                form.Show();
                Pump();
                using (Bitmap shot = Screenshot(selected), none = Screenshot(empty))
                {
                    Assert.Equal(Color.FromArgb(102, 102, 102).ToArgb(), shot.GetPixel(0, 0).ToArgb());
                    // The rightmost 24 columns are treated as the arrow area: white is expected
                    // there in both combos, but in the text area only when an item is selected.
                    Assert.NotEqual(0, WhitePixels(shot, shot.Width - 24, shot.Width));
                    Assert.NotEqual(0, WhitePixels(shot, 0, shot.Width - 24));
                    Assert.NotEqual(0, WhitePixels(none, none.Width - 24, none.Width));
                    Assert.Equal(0, WhitePixels(none, 0, none.Width - 24));
                }
                // Disabled, the combo is expected to contain no white pixel at all, the arrow
                // included.
                selected.Enabled = false;
                Pump();
                using (Bitmap shot = Screenshot(selected))
                    Assert.Equal(0, WhitePixels(shot, 0, shot.Width));
            }
        }
    }
}
