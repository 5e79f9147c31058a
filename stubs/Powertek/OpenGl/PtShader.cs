// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using System.IO;
using Tao.OpenGl;

namespace Powertek.OpenGl
{
    /// <summary>
    /// A GLSL program from directory + name + ".vert" and ".frag".
    /// </summary>
    public class PtShader
    {
        private int fProgram;

        public bool Create(string directory, string name, bool flag)
        {
            try
            {
                string basePath = Path.Combine(directory, name);
                int vert = Compile(Gl.GL_VERTEX_SHADER, File.ReadAllText(basePath + ".vert"));
                int frag = Compile(Gl.GL_FRAGMENT_SHADER, File.ReadAllText(basePath + ".frag"));
                if (vert == 0 || frag == 0)
                    return false;
                fProgram = Gl.glCreateProgram();
                Gl.glAttachShader(fProgram, vert);
                Gl.glAttachShader(fProgram, frag);
                Gl.glLinkProgram(fProgram);
                Gl.glDeleteShader(vert);
                Gl.glDeleteShader(frag);
                int linked;
                Gl.glGetProgramiv(fProgram, Gl.GL_LINK_STATUS, out linked);
                return linked != 0;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public void Activate()
        {
            Gl.glUseProgram(fProgram);
        }

        public void DeActivate()
        {
            Gl.glUseProgram(0);
        }

        public void SetUniform1i(string name, int value)
        {
            Gl.glUniform1i(Gl.glGetUniformLocation(fProgram, name), value);
        }

        public void SetUniform1f(string name, float value)
        {
            Gl.glUniform1f(Gl.glGetUniformLocation(fProgram, name), value);
        }

        private static int Compile(int type, string source)
        {
            int shader = Gl.glCreateShader(type);
            Gl.glShaderSource(shader, 1, new[] { source }, IntPtr.Zero);
            Gl.glCompileShader(shader);
            int compiled;
            Gl.glGetShaderiv(shader, Gl.GL_COMPILE_STATUS, out compiled);
            return compiled != 0 ? shader : 0;
        }
    }
}
