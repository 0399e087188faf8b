/*
 * A RichTextBox that draws its BannerText in dark gray across the client area whenever the box is
 * empty. The banner is drawn after the base class paints, so it sits on top of the control's own
 * drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    class RichTextBoxWithBanner : RichTextBox
    {
        private const int WM_PAINT = 0x000F;

        public string BannerText { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Repaints on every text change so the banner appears as soon as the text is emptied
            // and disappears once typing starts.
            this.Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && this.Text == string.Empty)
            {
                using (var g = Graphics.FromHwnd(m.HWnd))
                {
                    TextRenderer.DrawText(g, this.BannerText, this.Font, this.ClientRectangle, Color.DarkGray, Color.Empty, TextFormatFlags.NoPadding);
                }
            }
        }
    }
}
