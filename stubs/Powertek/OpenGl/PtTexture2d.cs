// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using System.Drawing;
using Powertek.Imaging;
using Tao.OpenGl;

namespace Powertek.OpenGl
{
    /// <summary>
    /// A texture loaded from an image file, bottom row first, with linear filters and repeat wrap.
    /// </summary>
    public class PtTexture2d
    {
        private int fTexture;

        public bool LoadFromFile(string fileName)
        {
            Bitmap bmp = PtBitmap.FromFile(fileName);
            if (bmp == null)
                return false;
            byte[] data = null;
            PtBitmap.BitmapToArray(bmp, 32, ref data);
            int row = bmp.Width * 4;
            byte[] flipped = new byte[data.Length];
            for (int y = 0; y < bmp.Height; y++)
                Array.Copy(data, y * row, flipped, (bmp.Height - 1 - y) * row, row);

            Clear();
            fTexture = Upload(flipped, bmp.Width, bmp.Height, Gl.GL_REPEAT);
            bmp.Dispose();
            return true;
        }

        public void Bind()
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture);
        }

        public void Clear()
        {
            if (fTexture != 0)
                Gl.glDeleteTextures(1, ref fTexture);
            fTexture = 0;
        }

        /// <summary>A new RGBA texture from B,G,R,A rows, with linear filters and the given wrap.</summary>
        internal static int Upload(byte[] data, int width, int height, int wrap)
        {
            int texture;
            Gl.glGenTextures(1, out texture);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, texture);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_LINEAR);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_LINEAR);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, wrap);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, wrap);
            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA8, width, height, 0, Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, data);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            return texture;
        }
    }
}
