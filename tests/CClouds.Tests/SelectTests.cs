/*
 * Tests picking particles with the mouse and what follows from it. The tests name the colour under
 * the cursor, hide colours by right click, and step through restore, undo, redo and clear. They
 * also check that rebuilt display lists replace the old ones, run the colour-set views of a second
 * engine, and test the SettingsStack undo ring. HoverOver finds a colour's pixel on a screen
 * capture and sends mouse moves around one render. RightClick wraps a right mouse press in a key
 * down and key up of Shift or Control.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tao.OpenGl;
using Xunit;

namespace CClouds.Tests
{
    public class SelectTests
    {
        private static readonly Color[] Four = App.Four;

        private static void LoadFour()
        {
            App.Load(App.FourBlocks());
        }

        /// <summary>Moves the mouse over the particle of a colour, as the user sees it, and renders a frame.</summary>
        private static Point HoverOver(Color colour)
        {
            // A still camera, the RGB cube and 25-unit particles make each particle a fixed patch
            // of its own colour on the capture.
            App.Click("Camera", "Rotation", "Off");
            App.Click("Engine", "Color Space", "RGB Cube");
            App.Click("Engine", "ParticleSize", "25 Units");
            // Axis and left texture view are off during the capture so that a matching pixel comes
            // from a particle; both are switched back on right after.
            App.Do(() => { Config.showAxis = false; RenderEngine.ShowFBOLeft = false; });
            Bitmap view = App.Screen();
            App.Do(() => { Config.showAxis = true; RenderEngine.ShowFBOLeft = true; });
            Point at = Point.Empty;
            // The scan keeps the last match, the lowest and then rightmost pixel of that colour.
            for (int y = 0; y < view.Height; y++)
                for (int x = 0; x < view.Width; x++)
                    if (view.GetPixel(x, y).ToArgb() == colour.ToArgb()) at = new Point(x, y);
            Assert.NotEqual(Point.Empty, at);
            // Capture coordinates leave out the menu strip, so its height is added to get form
            // coordinates.
            Point mouse = new Point(at.X, at.Y + 1 + App.Get(() => App.Form.MainMenuStrip.Height));
            App.Send("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, mouse.X, mouse.Y, 0));
            // A frame is rendered between two identical moves, so the second move happens over a
            // freshly drawn view.
            App.Do(() => App.Form.render());
            App.Send("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, mouse.X, mouse.Y, 0));
            return mouse;
        }

        private static void RightClick(Point mouse, bool control)
        {
            // The Control case sets both the modifier flag and the key code; the Shift case sends
            // only ShiftKey.
            Keys key = control ? Keys.Control | Keys.ControlKey : Keys.ShiftKey;
            App.Send("OnKeyDown", new KeyEventArgs(key));
            App.Send("OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, mouse.X, mouse.Y, 0));
            App.Send("OnKeyUp", new KeyEventArgs(key));
        }

        [Fact]
        public void HoverNamesTheColourAndRightClickHidesIt()
        {
            LoadFour();
            App.Do(() => Config.switchMouseControl = false);
            Point mouse = HoverOver(Four[3]);
            Assert.True(App.Get(() => RenderEngine.ItemSelected));
            // 255,255,0 is the yellow block hovered above.
            Assert.Equal(new byte[] { 255, 255, 0 }, App.Get(() => new[] { RenderEngine.SelectionColorR, RenderEngine.SelectionColorG, RenderEngine.SelectionColorB }));
            Assert.Equal(Cursors.Cross, App.Get(() => App.Form.Cursor));

            RightClick(mouse, false);
            // A plain right click hides only the hovered yellow.
            Assert.Equal(new[] { "255,0,0", "0,255,0", "0,0,255" }, App.Colors());
            // the yellow block, bottom right, is black in the viewer's texture and the other blocks stay
            byte[] texture = App.Get(() => RenderEngine.CurrentFBO.GetTextureData());
            // The bottom-right yellow block reads 0,0,0, while the top-left red keeps its BGRA
            // 0,0,255.
            Assert.Equal(new byte[] { 0, 0, 0 }, texture.Skip(texture.Length - 4).Take(3));
            Assert.Equal(new byte[] { 0, 0, 255 }, texture.Take(3));
        }

        [Fact]
        public void CtrlClickRestoreUndoRedoAndClear()
        {
            LoadFour();
            RightClick(HoverOver(Four[3]), false);
            Assert.Equal(3, App.Colors().Length);
            App.Click("Edit", "Restore Load Data");
            Assert.Equal(4, App.Colors().Length);
            RightClick(HoverOver(Four[1]), true);
            // A Control right click keeps only the clicked green and hides the rest.
            Assert.Equal(new[] { "0,255,0" }, App.Colors());

            App.Click("Edit", "Undo");
            Assert.Equal(3, App.Colors().Length);
            // Undo goes from 1 colour to 3 and then 4, passing over the restored four-colour
            // state.
            App.Click("Edit", "Undo");
            Assert.Equal(4, App.Colors().Length);
            App.Click("Edit", "Redo");
            Assert.Equal(3, App.Colors().Length);

            App.Click("Edit", "Clear All");
            Assert.Equal(0, App.Get(() => ParticleEngine2.getParticleCount));
            // Clear All removes every particle and leaves the title without a file name.
            Assert.Equal("CClouds", App.Get(() => App.Form.Text));
        }

        // A rebuild, by a new colour space or by hiding a colour, deletes the display lists it replaces.
        [Fact]
        public void RebuildsDeleteTheListsTheyReplace()
        {
            LoadFour();
            App.Click("Engine", "RenderMode", "Display Lists (CallLists)");
            // The call-list names are read before the colour space change, which must delete every
            // one of them.
            int[] lists = App.Get(() => ParticleEngine2.ps1.fDLCallList);
            App.Click("Engine", "Color Space", "HSV Cone");
            Assert.All(lists, list => Assert.False(App.Get(() => Gl.glIsList(list))));

            App.Click("Engine", "RenderMode", "Display List (Full)");
            Point mouse = HoverOver(Four[3]);
            // The full display list is read before the hide, which must delete it.
            int full = App.Get(() => ParticleEngine2.ps1.fDL);
            RightClick(mouse, false);
            Assert.Equal(3, App.Colors().Length);
            Assert.False(App.Get(() => Gl.glIsList(full)));
            // Switches back to VBO so later tests do not run in display list mode.
            App.Click("Engine", "RenderMode", "Vertex Buffer Object (VBO)");
        }

        // The five colour set views of the MultiView menu, on a master with one colour hidden after copying.
        [Fact]
        public void SecondEngineAndColourSets()
        {
            LoadFour();
            App.Click("MultiView", "Copy Particles to Second Engine");
            Assert.Equal(4, App.Get(() => ParticleEngine2.ps2.NumParticles));
            // Red is hidden on the master only after the copy, so A lacks red and B keeps it.
            RightClick(HoverOver(Four[0]), false);

            Func<string, string[]> set = item =>
            {
                App.Click("MultiView", item);
                return App.Get(() => ParticleEngine2.psMenge.particles.Select(p => p.R + "," + p.G + "," + p.B).OrderBy(c => c).ToArray());
            };
            // Equal is the three colours in both engines, Different and B-not-A the red, Sum all
            // four, and A-not-B is empty.
            Assert.Equal(new[] { "0,0,255", "0,255,0", "255,255,0" }, set("Colors -> Equal"));
            Assert.Equal(new[] { "255,0,0" }, set("Colors -> Different"));
            Assert.Equal(4, set("Colors -> Sum (A and B)").Length);
            Assert.Empty(set("Colors -> A but not in B"));
            Assert.Equal(new[] { "255,0,0" }, set("Colors -> B but not in A"));

            App.Click("MultiView", "Dual View");
            Assert.Equal(EngineViewMode.DualView, App.Get(() => Config.engineViewMode));
            App.Click("MultiView", "Clear Second Engine");
            Assert.Equal(EngineViewMode.SingleViewMaster, App.Get(() => Config.engineViewMode));
            Assert.Null(App.Get(() => ParticleEngine2.ps2.particles));
        }

        [Fact]
        public void UndoRingKeepsTheLastTwentySteps()
        {
            // A capacity of 20 takes 25 pushes, so the five oldest entries, 0 to 4, are dropped.
            SettingsStack stack = new SettingsStack(20);
            for (int i = 0; i < 25; i++)
                stack.push(new SettingsSet { clusterCount = i });
            int back = 0;
            SettingsSet s;
            while (stack.prevPossible() && stack.getPrevious(out s))
            {
                back++;
                // The first step back gives 23, so each step lowers the value by one from the top
                // entry 24.
                Assert.Equal(24 - back, s.clusterCount);
            }
            // Nineteen steps back reach entry 5, the oldest of the 20 kept, and the next step
            // forward gives 6.
            Assert.Equal(19, back);
            Assert.True(stack.nextPossible());
            stack.getNext(out s);
            Assert.Equal(6, s.clusterCount);
        }
    }
}
