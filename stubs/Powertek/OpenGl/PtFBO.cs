// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using Tao.OpenGl;

namespace Powertek.OpenGl
{
    /// <summary>
    /// A 2D texture with a framebuffer object around it. Texture row 0 is the top image row.
    /// </summary>
    public class PtFBO
    {
        private int fFbo;
        private int fTexture;
        private int fWidth, fHeight;
        private int fInternalFormat, fPixelFormat, fMinFilter, fMagFilter;
        private bool fInitialized;

        public bool IsInitialized { get { return fInitialized; } }
        public int Width { get { return fWidth; } }
        public int Height { get { return fHeight; } }

        public bool CreateBuffer(int width, int height, int internalFormat, int pixelFormat, int minFilter, int magFilter)
        {
            ReleaseBuffer();
            fInternalFormat = internalFormat; fPixelFormat = pixelFormat;
            fMinFilter = minFilter; fMagFilter = magFilter;

            Gl.glGenTextures(1, out fTexture);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, minFilter);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, magFilter);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_CLAMP_TO_EDGE);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_CLAMP_TO_EDGE);
            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, internalFormat, width, height, 0, pixelFormat, Gl.GL_UNSIGNED_BYTE, IntPtr.Zero);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            Gl.glGenFramebuffersEXT(1, out fFbo);
            Gl.glBindFramebufferEXT(Gl.GL_FRAMEBUFFER_EXT, fFbo);
            Gl.glFramebufferTexture2DEXT(Gl.GL_FRAMEBUFFER_EXT, Gl.GL_COLOR_ATTACHMENT0_EXT, Gl.GL_TEXTURE_2D, fTexture, 0);
            int status = Gl.glCheckFramebufferStatusEXT(Gl.GL_FRAMEBUFFER_EXT);
            Gl.glBindFramebufferEXT(Gl.GL_FRAMEBUFFER_EXT, 0);

            fWidth = width; fHeight = height;
            fInitialized = true;
            if (status != Gl.GL_FRAMEBUFFER_COMPLETE_EXT)
            {
                ReleaseBuffer();
                return false;
            }
            return true;
        }

        /// <summary>A deep copy of source, drawn through the active shader program.</summary>
        public bool CreateBuffer(PtFBO source, bool copyContent)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (!source.IsInitialized)
            {
                ReleaseBuffer();
                return false;
            }
            if (!CreateBuffer(source.fWidth, source.fHeight, source.fInternalFormat, source.fPixelFormat, source.fMinFilter, source.fMagFilter))
                return false;
            return !copyContent || CopyTexture(source, true);
        }

        /// <summary>Uploads width*height pixels in the pixel format, top row first.</summary>
        public void SetTextureData(byte[] data)
        {
            if (!fInitialized)
                return;
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture);
            Gl.glPixelStorei(Gl.GL_UNPACK_ALIGNMENT, 1);
            Gl.glTexSubImage2D(Gl.GL_TEXTURE_2D, 0, 0, 0, fWidth, fHeight, fPixelFormat, Gl.GL_UNSIGNED_BYTE, data);
            Gl.glPixelStorei(Gl.GL_UNPACK_ALIGNMENT, 4);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
        }

        /// <summary>The texture as B,G,R,A bytes, top row first; null when not initialised.</summary>
        public byte[] GetTextureData()
        {
            if (!fInitialized)
                return null;
            byte[] data = new byte[fWidth * fHeight * 4];
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture);
            Gl.glPixelStorei(Gl.GL_PACK_ALIGNMENT, 4);
            Gl.glGetTexImage(Gl.GL_TEXTURE_2D, 0, Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, data);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            return data;
        }

        /// <summary>Draws source's texture into this buffer, stretched to its size, through the active program.</summary>
        public bool CopyTexture(PtFBO source, bool stretch)
        {
            if (!fInitialized || source == null || !source.IsInitialized)
                return false;
            Gl.glPushAttrib(Gl.GL_ALL_ATTRIB_BITS);
            Gl.glBindFramebufferEXT(Gl.GL_FRAMEBUFFER_EXT, fFbo);
            Gl.glViewport(0, 0, fWidth, fHeight);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();
            Gl.glOrtho(0, 1, 0, 1, -1, 1);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();
            Gl.glDisable(Gl.GL_DEPTH_TEST);
            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glDisable(Gl.GL_BLEND);
            Gl.glDisable(Gl.GL_LIGHTING);
            Gl.glColor4f(1, 1, 1, 1);
            source.BindAndActivateTexture(Gl.GL_TEXTURE0);
            Gl.glBegin(Gl.GL_QUADS);
            Gl.glTexCoord2f(0, 0); Gl.glVertex2f(0, 0);
            Gl.glTexCoord2f(1, 0); Gl.glVertex2f(1, 0);
            Gl.glTexCoord2f(1, 1); Gl.glVertex2f(1, 1);
            Gl.glTexCoord2f(0, 1); Gl.glVertex2f(0, 1);
            Gl.glEnd();
            UnBindAndDeactivateTexture(Gl.GL_TEXTURE0);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPopMatrix();
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPopMatrix();
            Gl.glBindFramebufferEXT(Gl.GL_FRAMEBUFFER_EXT, 0);
            Gl.glPopAttrib();
            return true;
        }

        public void BindAndActivateTexture(int textureUnit)
        {
            Gl.glActiveTexture(textureUnit);
            Gl.glEnable(Gl.GL_TEXTURE_2D);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, fTexture);
        }

        public static void UnBindAndDeactivateTexture(int textureUnit)
        {
            Gl.glActiveTexture(textureUnit);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            Gl.glDisable(Gl.GL_TEXTURE_2D);
        }

        public void ReleaseBuffer()
        {
            if (fFbo != 0)
                Gl.glDeleteFramebuffersEXT(1, ref fFbo);
            if (fTexture != 0)
                Gl.glDeleteTextures(1, ref fTexture);
            fFbo = 0; fTexture = 0;
            fWidth = 0; fHeight = 0;
            fInitialized = false;
        }
    }
}
