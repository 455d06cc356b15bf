/*
 * A ComboBox that can drop mouse-wheel messages and, when the global dark-style flag is set,
 * repaints itself in a dark palette. The constructor switches items to owner drawing and keeps the
 * colour properties in step with Enabled. WndProc lets the native control paint first, then draws
 * over the whole window with background, border, a chevron and the current text. OnDrawItem paints
 * each list item. The flag is checked on every call, but DrawMode and the EnabledChanged handler
 * are set only if it was on at construction.
 */
using EMParameter.AuxiliaryConfig;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace NorriRa
{
    public class ComboBoxMultiStyle : ComboBox
    {
        /// <summary>
        /// While false, WndProc discards every WM_MOUSEWHEEL, so the wheel never changes the
        /// selection; set AllowWheel to true to let it through.
        /// </summary>
        private bool _allowWheel = false;

        [DllImport("user32.dll ")]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll ")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [System.ComponentModel.Category("自定义属性")]
        [System.ComponentModel.Description("是否禁用鼠标滚轮来更改当前选项")]
        public bool AllowWheel
        {
            get { return _allowWheel; }
            set { _allowWheel = value; }
        }

        /// <summary>
        /// After either of these messages, WndProc redraws the dark frame over what the native
        /// control painted.
        /// </summary>
        int WM_PAINT = 0x000F;
        int WM_CTLCOLOREDIT = 0x0133;

        Color BackgroundDarkStyle = Color.FromArgb(50, 50, 50);
        Color BackgroundDisabledDarkStyle = Color.FromArgb(38, 38, 38);
        Color ForegroundDarkStyle = Color.White;
        Color ForegroundDisabledDarkStyle = Color.FromArgb(102, 102, 102);
        /// <summary>
        /// The disabled border equals the enabled one, so disabling changes only the background,
        /// text and chevron colours.
        /// </summary>
        Color BorderColorDarkStyle = Color.FromArgb(102, 102, 102);
        Color BorderColorDisabledDarkStyle = Color.FromArgb(102, 102, 102);
        Color ItemSelectedColorDarkStyle = Color.FromArgb(116, 130, 125);

        public ComboBoxMultiStyle()
        {
            InitializeComponent();
            if (AuxiliaryConfig.auxiliaryParaConfig.auxiliaryParameter.bDarkStyle)
            {
                //绘制背景和文本颜色
                this.DrawMode = DrawMode.OwnerDrawFixed;
                this.BackColor = BackgroundDarkStyle;
                this.ForeColor = ForegroundDarkStyle;
                // Keeps BackColor and ForeColor matching the enabled state for the rest of the
                // control's lifetime.
                this.EnabledChanged += (sender, e) =>
                {
                    this.BackColor = this.Enabled ? BackgroundDarkStyle : BackgroundDisabledDarkStyle;
                    this.ForeColor = this.Enabled ? ForegroundDarkStyle : ForegroundDisabledDarkStyle;
                };
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Returning before base.WndProc means the native combo never sees the wheel, and no
            // repaint follows.
            if (m.Msg == 0x20A && !_allowWheel) //0x020A即WM_MOUSEWHEEL,当鼠标对控件滚动时会有效
                return; //直接丢弃消息
            // The base call must come first: the custom drawing below overwrites the native paint,
            // and drawing before it would be covered.
            base.WndProc(ref m);

            if (AuxiliaryConfig.auxiliaryParaConfig.auxiliaryParameter.bDarkStyle)
            {
                //绘制下拉框
                if (m.Msg == WM_PAINT || m.Msg == WM_CTLCOLOREDIT)
                {
                    // A window DC covers the non-client area too, so a rectangle at 0,0 of Width
                    // by Height also covers the border. A zero handle means no DC was obtained, so
                    // painting is skipped.
                    IntPtr HDC = GetWindowDC(m.HWnd);
                    if (HDC.ToInt32() == 0)
                    {
                        return;
                    }

                    // The finally releases the DC even if drawing throws. The inner using disposes
                    // the Graphics first.
                    try
                    {
                        using (Graphics g = Graphics.FromHdc(HDC))
                        {
                            Rectangle bounds = new Rectangle(0, 0, this.Width, this.Height);
                            Color BackColor = BackgroundDarkStyle;
                            Color ForeColor = ForegroundDarkStyle;
                            Color BorderColor = BorderColorDarkStyle;
                            if (!this.Enabled)
                            {
                                BackColor = BackgroundDisabledDarkStyle;
                                ForeColor = ForegroundDisabledDarkStyle;
                                BorderColor = BorderColorDisabledDarkStyle;
                            }
                            using (SolidBrush brush = new SolidBrush(BackColor))
                            {
                                g.FillRectangle(brush, bounds);
                            }
                            ControlPaint.DrawBorder(g, bounds, BorderColor, ButtonBorderStyle.Solid);//绘制边框

                            // With Width 120 and Height 24, the points are (100,9), (106,15) and
                            // (112,9): a downward V 12 px wide and 6 px tall, centred on the
                            // vertical midline.
                            Point point = new Point(this.Width - 20, this.Height / 2 - 3); //> 形状
                            Point point1 = point + new Size(6, 6);
                            Point point2 = point + new Size(12, 0);
                            using (Pen pen = new Pen(ForeColor, 2))
                            {
                                g.DrawLine(pen, point, point1);
                                g.DrawLine(pen, point1, point2);
                            }

                            // In DropDownList mode the displayed text comes from the selected
                            // item. With SelectedIndex -1, only the empty frame is drawn.
                            if (this.DropDownStyle == ComboBoxStyle.DropDownList)
                            {
                                //当下拉样式为DropDownList才绘制文本
                                if (this.SelectedIndex > -1)
                                {
                                    //绘制文本
                                    string text = this.GetItemText(this.SelectedItem);
                                    Size textSize = Size.Ceiling(g.MeasureString(text, this.Font));
                                    using (SolidBrush brush = new SolidBrush(ForeColor))
                                    {
                                        // The text is centred vertically by integer division. With
                                        // Height 24 and a measured height of 17, y is 3; x is
                                        // fixed at 5.
                                        g.DrawString(text, this.Font, brush, 5, (this.Height - textSize.Height) / 2);
                                    }
                                }
                            }
                            else
                            {
                                //绘制文本
                                string text = this.Text;
                                Size textSize = Size.Ceiling(g.MeasureString(text, this.Font));
                                using (SolidBrush brush = new SolidBrush(ForeColor))
                                {
                                    g.DrawString(text, this.Font, brush, 5, (this.Height - textSize.Height) / 2);
                                }
                            }
                        }
                    }
                    finally
                    {
                        ReleaseDC(m.HWnd, HDC);
                    }
                }
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (AuxiliaryConfig.auxiliaryParaConfig.auxiliaryParameter.bDarkStyle)
            {
                Color ForeColor = ForegroundDarkStyle;
                Color BackColor = BackgroundDarkStyle;
                if (!this.Enabled)
                {
                    BackColor = BackgroundDisabledDarkStyle;
                    ForeColor = ForegroundDisabledDarkStyle;
                }
                // An index of -1 means there is no item to paint, so nothing is drawn.
                if (e.Index > -1)
                {//当该项不是默认情况下传入的-1时，进行绘制操作
                    // Highlighting needs an exact match with one of these two flag sets. Any extra
                    // state flag leaves the normal background.
                    if (e.State == (DrawItemState.Focus | DrawItemState.NoAccelerator | DrawItemState.NoFocusRect | DrawItemState.Selected) ||
                        e.State == (DrawItemState.NoAccelerator | DrawItemState.NoFocusRect | DrawItemState.Selected))
                    {
                        BackColor = ItemSelectedColorDarkStyle;
                    }
                    using (SolidBrush backBrush = new SolidBrush(BackColor))
                    using (SolidBrush foreBrush = new SolidBrush(ForeColor))
                    {
                        e.Graphics.FillRectangle(backBrush, e.Bounds); //绘制背景色
                        e.Graphics.DrawString(this.GetItemText(this.Items[e.Index]), this.Font, foreBrush, e.Bounds); //绘制文本颜色
                    }
                }
            }
            // The base call raises the DrawItem event, so external handlers still run after this
            // painting.
            base.OnDrawItem(e);
        }

        /// <summary>
        /// Only suspends and resumes layout; no child controls or settings are created here.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
