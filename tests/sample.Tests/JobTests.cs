/*
 * Drives loopForm through a real window and GL context. Shown creates and shows a form so that
 * OnLoad runs. Raise calls a control's protected On method by reflection, so the handlers bound on
 * glControl fire as they would from Windows Forms; Paint, Key and Mouse wrap Raise for the GL
 * control. Each test then checks the camera fields, the texture ids or the pixels read back by
 * PixelsOtherThan, and disposes its form through using.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using sample;
using Xunit;

// One GL context and one X message queue at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sample.Tests
{
  /// <summary>
  /// Each job through loopForm as the program joins it: its constructor, OnLoad and the handlers
  /// the constructor binds on the GL control.
  /// </summary>
  public class JobTests
  {
    /// <summary>Shows a new form, which runs OnLoad and gives the GL control its context.</summary>
    internal static loopForm Shown()
    {
      loopForm form = new loopForm();
      form.Show();
      return form;
    }

    /// <summary>Raises a control event the way Windows Forms does, through its On method.</summary>
    internal static void Raise(Control control, string method, EventArgs e)
    {
      // The lookup matches the parameter type exactly, so e must be the exact argument class of
      // the On method (PaintEventArgs for OnPaint); otherwise GetMethod returns null and the call
      // throws.
      typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
    }

    static void Paint(loopForm form)
    {
      // The Graphics from CreateGraphics lives only as long as the paint call and is disposed
      // right after it.
      using (Graphics g = form.glControl.CreateGraphics())
      {
        Raise(form.glControl, "OnPaint", new PaintEventArgs(g, form.glControl.ClientRectangle));
      }
    }

    static void Key(loopForm form, Keys keys) => Raise(form.glControl, "OnKeyDown", new KeyEventArgs(keys));

    /// <summary>
    /// Zero clicks and zero wheel delta: only the button and position matter to the handler.
    /// </summary>
    static void Mouse(loopForm form, MouseButtons button, int x, int y) => Raise(form.glControl, "OnMouseMove", new MouseEventArgs(button, 0, x, y, 0));

    [Fact]
    public void Start_shows_the_form_loads_seven_textures_and_draws_more_than_the_clear_colour()
    {
      using (loopForm form = Shown())
      {
        Assert.True(form.Visible);
        RuleTests.Near(new Vector3(0.4f, 1.7f, 0f), form.camera.Origin);
        Assert.Equal(7, form.texs.Length);
        Assert.All(form.texs, t => Assert.True(GL.IsTexture(t)));
        Paint(form);
        // MidnightBlue is taken as the clear colour; the scene must cover more than half the
        // control.
        int all = form.glControl.ClientSize.Width * form.glControl.ClientSize.Height, other = PixelsOtherThan(form, Color.MidnightBlue);
        Assert.True(other > all / 2, other + " of " + all);
      }
    }

    /// <summary>Reads back the control's pixels and counts those that differ from clear.</summary>
    internal static int PixelsOtherThan(loopForm form, Color clear)
    {
      int width = form.glControl.ClientSize.Width, height = form.glControl.ClientSize.Height;
      // Four bytes per pixel, so a 200 by 120 control needs 96000 bytes.
      byte[] pixels = new byte[width * height * 4];
      GL.ReadPixels(0, 0, width, height, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, pixels);
      int other = 0;
      for (int i = 0; i < pixels.Length; i += 4)
      {
        // Alpha at i + 3 is ignored; only the colour channels are compared.
        if (pixels[i] != clear.R || pixels[i + 1] != clear.G || pixels[i + 2] != clear.B)
        {
          other++;
        }
      }
      return other;
    }

    [Fact]
    public void Resize_makes_the_viewport_follow_the_control()
    {
      using (loopForm form = Shown())
      {
        // Setting ClientSize raises the resize path, which must set the viewport to the full new
        // size.
        form.ClientSize = new Size(200, 120);
        int[] viewport = new int[4];
        GL.GetInteger(GetPName.Viewport, viewport);
        Assert.Equal(new[] { 0, 0, 200, 120 }, viewport);
      }
    }

    [Fact]
    public void Walk_keys_move_the_camera_along_and_across_the_heading()
    {
      using (loopForm form = Shown())
      {
        form.camera.xangle = 0.5;
        // At heading 0.5, cos is about 0.878 and sin about 0.479, each scaled by moveStep, giving
        // the expected offset of each key.
        float step = (float)form.moveStep, cos = (float)Math.Cos(0.5) * step, sin = (float)Math.Sin(0.5) * step;
        var moves = new[]
        {
          Tuple.Create(Keys.E, new Vector3(cos, 0f, sin)),
          Tuple.Create(Keys.D, new Vector3(-cos, 0f, -sin)),
          Tuple.Create(Keys.S, new Vector3(sin, 0f, -cos)),
          Tuple.Create(Keys.F, new Vector3(-sin, 0f, cos)),
          Tuple.Create(Keys.Space, new Vector3(0f, step, 0f)),
          Tuple.Create(Keys.Space | Keys.Shift, new Vector3(0f, -step, 0f)),
        };
        foreach (var move in moves)
        {
          // Each move is measured from the position the previous key left, so the moves chain.
          Vector3 before = form.camera.Origin;
          Key(form, move.Item1);
          RuleTests.Near(move.Item2, form.camera.Origin - before);
        }
      }
    }

    [Fact]
    public void Look_turns_the_camera_on_a_right_drag_only()
    {
      using (loopForm form = Shown())
      {
        // One pixel of drag turns by a tenth of rotateStep.
        double x = form.camera.xangle, y = form.camera.yangle, turn = form.rotateStep * 0.1;
        // The first right move only records the position and turns nothing.
        Mouse(form, MouseButtons.Right, 10, 10);
        Assert.Equal(x, form.camera.xangle);
        // From (10,10) to (30,15): dx 20 raises the heading by 20 turns, dy 5 lowers the pitch by
        // 5 turns.
        Mouse(form, MouseButtons.Right, 30, 15);
        Assert.Equal(x + 20 * turn, form.camera.xangle, 5);
        Assert.Equal(y - 5 * turn, form.camera.yangle, 5);
        Mouse(form, MouseButtons.Left, 100, 100);
        // Left and no-button moves turn nothing, yet the position still updates, so the next right
        // move counts from x 90.
        Mouse(form, MouseButtons.None, 90, 100);
        Assert.Equal(x + 20 * turn, form.camera.xangle, 5);
        Mouse(form, MouseButtons.Right, 100, 100);
        // From 90 to 100 adds 10 more turns, 30 in all.
        Assert.Equal(x + 30 * turn, form.camera.xangle, 5);
      }
    }

    [Fact]
    public void V_turns_half_round_switches_to_third_person_and_draws_the_figure()
    {
      using (loopForm form = Shown())
      {
        double heading = form.camera.xangle;
        Paint(form);
        // The head sphere is not built while painting in first person.
        Assert.False(form.sphereHead.IsCreate);
        Key(form, Keys.V);
        Assert.True(form.camera.thirdPerson);
        // V adds pi to the heading and points the target at the figure's origin.
        Assert.Equal(heading + Math.PI, form.camera.xangle, 10);
        Assert.Equal(form.camera.Origin, form.camera.Target);
        Paint(form);
        Assert.True(form.sphereHead.IsCreate);
        Assert.True(form.cubePeople.IsCreate);
        Assert.True(form.cubePeople1.IsCreate);
      }
    }

    [Fact]
    public void Numpad_plus_and_minus_zoom_by_a_tenth_and_never_below_zero()
    {
      using (loopForm form = Shown())
      {
        double length = form.camera.Length;
        Key(form, Keys.Add);
        Assert.Equal(length + 0.1, form.camera.Length, 10);
        // Two Subtract steps after one Add leave the length 0.1 below the start.
        Key(form, Keys.Subtract);
        Key(form, Keys.Subtract);
        Assert.Equal(length - 0.1, form.camera.Length, 10);
        // From 0.05, Subtract gives 0.1 rather than -0.05.
        form.camera.Length = 0.05;
        Key(form, Keys.Subtract);
        Assert.Equal(0.1, form.camera.Length, 10);
      }
    }

    [Fact]
    public void UIValue_reads_a_number_gives_zero_for_text_and_writes_back()
    {
      // The form is never shown; the indexer needs no window or GL context.
      using (loopForm form = new loopForm())
      using (TextBox box = new TextBox())
      {
        // The text is written with the current culture, matching how the indexer parses it.
        box.Text = 2.5f.ToString();
        Assert.Equal(2.5f, form[box]);
        box.Text = "two";
        Assert.Equal(0f, form[box]);
        form[box] = 3.25f;
        Assert.Equal(3.25f.ToString(), box.Text);
      }
    }
  }
}
