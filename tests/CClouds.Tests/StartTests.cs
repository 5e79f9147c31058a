/*
 * Drives the running CClouds form through its menus, keys and camera calls, and checks the effects
 * on `Config` values, rendered frames and the camera. Frames are compared either by the count
 * `App.Drawn` gives for a screenshot or pixel by pixel. Each test puts back what it changes, so
 * later tests see the same starting state. The grid is toggled back, the colour space is set to
 * RGB, rotation is turned off and the camera is reset, and the settings are saved again.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Powertek;
using Tao.OpenGl;
using Xunit;

namespace CClouds.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheSceneAndViewOptionsSwitchItsParts()
        {
            Assert.StartsWith("CClouds", App.Get(() => App.Form.Text));
            // App waits for the status bar's "CClouds V3.0.1 (build 140)" before any test runs

            if (!App.Get(() => Config.showGroundGrid)) App.Click("View", "Ground Grid");
            int withGrid = App.Drawn(App.Screen());
            App.Click("View", "Ground Grid");
            Assert.False(App.Get(() => Config.showGroundGrid));
            int withoutGrid = App.Drawn(App.Screen());
            // The third click restores the grid for the tests that follow.
            App.Click("View", "Ground Grid");
            Assert.True(withoutGrid > 0);
            // The grid must add more than 500 to the count: 3000 against 2400 passes, 2800 against
            // 2400 fails.
            Assert.True(withGrid > withoutGrid + 500, withGrid + " vs " + withoutGrid);
        }

        [Fact]
        public void ColorSpaceMenuRedrawsTheFrame()
        {
            App.Click("Engine", "Color Space", "RGB Cube");
            Assert.Equal(ColorSpace.RGB, App.Get(() => Config.colorSpace));
            Bitmap rgb = App.Screen();
            App.Click("Engine", "Color Space", "HSV Cone");
            Assert.Equal(ColorSpace.HSV, App.Get(() => Config.colorSpace));
            Bitmap hsv = App.Screen();
            App.Click("Engine", "Color Space", "RGB Cube");
            int differ = 0;
            // Every second pixel in each direction is sampled, a quarter of the frame; on 800x600
            // that is 120,000 samples, of which more than 200 must differ.
            for (int y = 0; y < rgb.Height; y += 2)
                for (int x = 0; x < rgb.Width; x += 2)
                    if (rgb.GetPixel(x, y) != hsv.GetPixel(x, y)) differ++;
            Assert.True(differ > 200, differ.ToString());
        }

        [Fact]
        public void CameraTurnsWithKeysAndByItself()
        {
            // Auto-rotation is off first, so the yaw can change only through the key.
            App.Click("Camera", "Rotation", "Off");
            App.Click("Camera", "Reset Camera");
            float yaw = App.Get(() => Camera.getYaw());
            App.Send("OnKeyDown", new KeyEventArgs(Keys.Left));
            // The key is held across ten rendered frames with 20 ms pauses, so the camera has time
            // to turn before the key is released.
            for (int i = 0; i < 10; i++) { App.Do(() => App.Form.render()); Thread.Sleep(20); }
            App.Send("OnKeyUp", new KeyEventArgs(Keys.Left));
            float turned = App.Get(() => Camera.getYaw());
            Assert.NotEqual(yaw, turned);

            // With keys released, any further yaw change comes from auto-rotation alone.
            App.Click("Camera", "Rotation", "0.05 rps");
            for (int i = 0; i < 10; i++) { App.Do(() => App.Form.render()); Thread.Sleep(20); }
            Assert.NotEqual(turned, App.Get(() => Camera.getYaw()));
            App.Click("Camera", "Rotation", "Off");
            App.Click("Camera", "Reset Camera");
            Assert.Equal(Camera.DefYaw, App.Get(() => Camera.getYaw()));
        }

        // The camera orbits its rotation point: whatever its pitch and yaw, that point stays
        // straight ahead at the camera's distance.
        [Fact]
        public void CameraMatrixKeepsTheRotationPointAhead()
        {
            float[] m = App.Get(() =>
            {
                Camera.setRotationPoint(new Powertek.OpenGl.Vertex3f(10, 20, 30));
                Camera.positionCamera(10, 20, 230, -30f, 45f);
                Camera.update(0);
                Gl.glMatrixMode(Gl.GL_MODELVIEW);
                // The push and pop keep `look()` from leaving its matrix on the modelview stack
                // used for rendering.
                Gl.glPushMatrix();
                Camera.look();
                float[] matrix = new float[16];
                Gl.glGetFloatv(Gl.GL_MODELVIEW_MATRIX, matrix);
                Gl.glPopMatrix();
                // The rotation point and the position are put back for the other tests.
                Camera.setRotationPoint(new Powertek.OpenGl.Vertex3f(0, 0, 0));
                Camera.resetPosition();
                return matrix;
            });
            // The OpenGL matrix is column-major, so these three lines map the rotation point
            // (10,20,30) into eye space. Placed 200 units away (z 230 against 30), it must land at
            // (0,0,-200), straight down the view axis.
            float ex = m[0] * 10 + m[4] * 20 + m[8] * 30 + m[12];
            float ey = m[1] * 10 + m[5] * 20 + m[9] * 30 + m[13];
            float ez = m[2] * 10 + m[6] * 20 + m[10] * 30 + m[14];
            Assert.Equal(0f, ex, 3);
            Assert.Equal(0f, ey, 3);
            Assert.Equal(-200f, ez, 3);
            // pitched down by 30 degrees: a point above the rotation point is seen higher up and nearer
            float uy = m[1] * 10 + m[5] * 120 + m[9] * 30 + m[13];
            Assert.True(uy > 80);
        }

        [Fact]
        public void SettingsSurviveSaveAndRead()
        {
            App.Do(() =>
            {
                ColorSpace space = Config.colorSpace;
                float bg = Config.bgColorR;
                Config.colorSpace = ColorSpace.CIELAB;
                Config.bgColorR = 0.25f;
                Config.showHUD = true;
                // This throwaway form only carries the bounds into and out of `windowStatistic`.
                Form form = new Form();
                form.Bounds = new Rectangle(33, 44, 555, 366);
                Config.windowStatistic.StoreFrom(form);
                Config.regIniSave();

                // The in-memory values are overwritten after saving, so the asserts pass only if
                // `regIniRead` brings the saved ones back.
                Config.colorSpace = ColorSpace.RGB;
                Config.bgColorR = 0.9f;
                Config.showHUD = false;
                Config.windowStatistic.SetDefaults(1, 1, 100, 100, true, false);
                Config.regIniRead();
                Config.windowStatistic.ApplyTo(form);

                Assert.Equal(ColorSpace.CIELAB, Config.colorSpace);
                Assert.Equal(0.25f, Config.bgColorR, 3);
                Assert.True(Config.showHUD);
                Assert.Equal(new Rectangle(33, 44, 555, 366), form.Bounds);
                // The earlier colour space and red value and the 20,20,850,520 window defaults are
                // saved again, so later runs start from them.
                Config.colorSpace = space;
                Config.bgColorR = bg;
                Config.windowStatistic.SetDefaults(20, 20, 850, 520, true, false);
                Config.regIniSave();
            });
        }
    }
}
