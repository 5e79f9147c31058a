using System.Windows.Forms;
using Powertek.OpenGl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CClouds.Tests
{
    /// <summary>
    /// A GL context on a small window of the test thread, made current.
    /// </summary>
    public static class GlContext
    {
        private static Form fForm;
        private static TaoGlContext fContext;

        public static void MakeCurrent()
        {
            if (fContext == null)
            {
                fForm = new Form();
                fContext = new TaoGlContext();
                Assert.True(fContext.CreateContext(fForm));
            }
            fContext.MakeCurrent();
        }
    }
}
