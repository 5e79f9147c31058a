// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using System.Windows.Forms;

namespace Powertek.OpenGl
{
    /// <summary>
    /// A panel that an OpenGL context draws on: it raises OnRender when it paints.
    /// </summary>
    public class PtPanelGL : Panel
    {
        public bool DisableBackGroundPaint { get; set; }

        public event EventHandler OnRender;

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (!DisableBackGroundPaint)
                base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (OnRender != null)
                OnRender(this, EventArgs.Empty);
        }
    }
}
