/*
 * Exercises the OpenGL wrappers used for undo and cloning. The first test pushes two small
 * textures onto an FBOStack and walks back and forward. The second clones a ParticleSet and checks
 * its particles and vertex buffer. Image builds a 3x2 texture of one colour, written as BGRA
 * bytes. The first pixel's blue byte is set to 255 so that a flipped row order would show.
 */
using System.Linq;
using Powertek.OpenGl;
using Tao.OpenGl;
using Xunit;

namespace CClouds.Tests
{
    public class GlObjectTests
    {
        private static PtFBO Image(byte blue, byte green, byte red)
        {
            PtFBO fbo = new PtFBO();
            Assert.True(fbo.CreateBuffer(3, 2, Gl.GL_RGB8, Gl.GL_BGRA, Gl.GL_LINEAR, Gl.GL_LINEAR));
            // Three by two pixels at four bytes each gives 24 bytes.
            byte[] data = new byte[3 * 2 * 4];
            for (int i = 0; i < data.Length; i += 4) { data[i] = blue; data[i + 1] = green; data[i + 2] = red; }
            data[0] = 255;   // top left pixel differs, so a flip would show
            fbo.SetTextureData(data);
            return fbo;
        }

        [Fact]
        public void FboStackGivesBackThePushedImages()
        {
            App.Do(() =>
            {
                FBOStack stack = new FBOStack(20);
                PtFBO a = Image(10, 20, 30), b = Image(40, 50, 60);
                stack.Push(a);
                stack.Push(b);
                // a is released after the push, yet the stack must still return its pixels.
                a.ReleaseBuffer();

                PtFBO prev = stack.GetPrevious();
                // The texture is RGB8, so alpha reads back as 255 though the written bytes held 0.
                // Skip(20) starts at pixel 5, the last one, which keeps blue 10.
                Assert.Equal(new byte[] { 255, 20, 30, 255, 10, 20, 30, 255 }, prev.GetTextureData().Take(8));
                Assert.Equal(new byte[] { 10, 20, 30, 255 }, prev.GetTextureData().Skip(20));
                PtFBO next = stack.GetNext();
                Assert.Equal(new byte[] { 255, 50, 60, 255, 40, 50, 60, 255 }, next.GetTextureData().Take(8));
                // After one step back and one forward, b is the newest entry, so no next entry is
                // left.
                Assert.Null(stack.GetNext());

                PtFBO copy;
                // Index 1 must give a copy with the pushed image's 3x2 size.
                Assert.True(stack.GetBitmapAtIndex(1, out copy));
                Assert.Equal(3, copy.Width);
                Assert.Equal(2, copy.Height);
                stack.Clear();
            });
        }

        [Fact]
        public void ParticleSetCloneKeepsParticlesAndBuffers()
        {
            App.Do(() =>
            {
                ParticleSet ps = new ParticleSet(1);
                ps.particles = new[] { new Particle2(), new Particle2() };
                ps.particles[1].init(200, 100, 50);
                ps.particles[1].setColorModel(ColorSpace.RGB, 1f);
                float[] data = { 1, 2, 3 };
                ps.fVBO = new PtVBO();
                ps.fVBO.CreateBuffer(VBOType.ARRAY_BUFFER, VBOUsage.STATIC_DRAW, ref data, 3);

                ParticleSet clone = (ParticleSet)ps.Clone();
                Assert.Equal(200, clone.particles[1].R);
                Assert.Equal(ps.particles[1].Position_Z, clone.particles[1].Position_Z);

                int original, copied;
                ps.fVBO.Bind();
                Gl.glGetIntegerv(Gl.GL_ARRAY_BUFFER_BINDING, out original);
                ps.fVBO.UnBind();
                clone.fVBO.Bind();
                Gl.glGetIntegerv(Gl.GL_ARRAY_BUFFER_BINDING, out copied);
                clone.fVBO.UnBind();
                Assert.NotEqual(0, original);
                // Equal buffer names show the clone binds the same buffer object as the original,
                // so only the original is released.
                Assert.Equal(original, copied);
                ps.fVBO.Release();
            });
        }
    }
}
