// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using System.Drawing;
using Powertek.Imaging;
using Tao.OpenGl;

namespace Powertek.OpenGl
{
    /// <summary>
    /// A texture font: a 16x16 grid of white glyphs on black, glyph (c - 32 + 128 * set) for character c.
    /// Text takes the caller's colour; every call restores the GL state it changes.
    /// </summary>
    public class Pt3dBitmapFont
    {
        private const float GlyphHeight2d = 16f, Advance2d = 10f, GlyphHeight3d = 32f;
        private int fTexture;

        public bool Init(string fontBitmapFile)
        {
            Bitmap bmp = PtBitmap.FromFile(fontBitmapFile);
            if (bmp == null)
                return false;
            byte[] data = null;
            PtBitmap.BitmapToArray(bmp, 32, ref data);
            for (int i = 0; i < data.Length; i += 4)
            {
                data[i + 3] = data[i + 2];
                data[i] = data[i + 1] = data[i + 2] = 255;
            }
            Clear();
            fTexture = PtTexture2d.Upload(data, bmp.Width, bmp.Height, Gl.GL_CLAMP_TO_EDGE);
            bmp.Dispose();
            return true;
        }

        public void Clear()
        {
            if (fTexture != 0)
                Gl.glDeleteTextures(1, ref fTexture);
            fTexture = 0;
        }

        public void Print2d(int x, int y, float size, string text)
        {
            Print2d(x, y, size, text, 0);
        }

        /// <summary>Text in pixels in the caller's y-down ortho; (x, y) is its top left.</summary>
        public void Print2d(int x, int y, float size, string text, int set)
        {
            Begin();
            Gl.glTranslatef(x, y, 0);
            Gl.glScalef(size, size, 1);
            Draw(text, set, Advance2d, 0, GlyphHeight2d);
            End();
        }

        public void Print2d(int x, int y, float size, string text, int set, int screenWidth, int screenHeight)
        {
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();
            Gl.glOrtho(0, screenWidth, screenHeight, 0, -1, 1);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Print2d(x, y, size, text, set);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPopMatrix();
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
        }

        /// <summary>Text at a point of the scene, centred on it and facing the camera.</summary>
        public void Print3d(float x, float y, float z, float size, string text, int set, bool centered, bool billboard)
        {
            Begin();
            Gl.glTranslatef(x, y, z);
            if (billboard)
            {
                float[] m = new float[16];
                Gl.glGetFloatv(Gl.GL_MODELVIEW_MATRIX, m);
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        m[i * 4 + j] = i == j ? 1f : 0f;
                Gl.glLoadMatrixf(m);
            }
            float h = GlyphHeight3d * size, advance = h * Advance2d / GlyphHeight2d;
            if (centered)
                Gl.glTranslatef(-advance * text.Length / 2f, -h / 2f, 0);
            Draw(text, set, advance, h, 0);
            End();
        }

        private void Begin()
        {
            Gl.glPushAttrib(Gl.GL_ENABLE_BIT | Gl.GL_COLOR_BUFFER_BIT | Gl.GL_TEXTURE_BIT);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPushMatrix();
            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glDisable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_BLEND);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            Gl.glActiveTexture(Gl.GL_TEXTURE0);
            Gl.glEnable(Gl.GL_TEXTURE_2D);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture);
            Gl.glTexEnvi(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, Gl.GL_MODULATE);
        }

        private void End()
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPopMatrix();
            Gl.glPopAttrib();
        }

        /// <summary>One square quad a character; the glyph's top edge at yTop and its bottom at yBottom.</summary>
        private static void Draw(string text, int set, float advance, float yTop, float yBottom)
        {
            const float cell = 1f / 16f;
            float w = Math.Abs(yBottom - yTop);
            Gl.glBegin(Gl.GL_QUADS);
            for (int i = 0; i < text.Length; i++)
            {
                int g = (text[i] - 32 + 128 * set) & 255;
                float s = (g % 16) * cell, t = (g / 16) * cell, x = i * advance;
                Gl.glTexCoord2f(s, t); Gl.glVertex2f(x, yTop);
                Gl.glTexCoord2f(s, t + cell); Gl.glVertex2f(x, yBottom);
                Gl.glTexCoord2f(s + cell, t + cell); Gl.glVertex2f(x + w, yBottom);
                Gl.glTexCoord2f(s + cell, t); Gl.glVertex2f(x + w, yTop);
            }
            Gl.glEnd();
        }
    }
}
