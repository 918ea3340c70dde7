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
      typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
    }

    static void Paint(loopForm form)
    {
      using (Graphics g = form.glControl.CreateGraphics())
      {
        Raise(form.glControl, "OnPaint", new PaintEventArgs(g, form.glControl.ClientRectangle));
      }
    }

    static void Key(loopForm form, Keys keys) => Raise(form.glControl, "OnKeyDown", new KeyEventArgs(keys));

    static void Mouse(loopForm form, MouseButtons button, int x, int y) => Raise(form.glControl, "OnMouseMove", new MouseEventArgs(button, 0, x, y, 0));

    [Fact]
    public void Start_shows_the_form_loads_seven_textures_and_draws_more_than_the_clear_colour()
    {
      using (loopForm form = Shown())
      {
        Assert.True(form.Visible);
        Assert.Equal(7, form.texs.Length);
        Assert.All(form.texs, t => Assert.True(GL.IsTexture(t)));
        Paint(form);
        int width = form.glControl.ClientSize.Width, height = form.glControl.ClientSize.Height;
        byte[] pixels = new byte[width * height * 4];
        GL.ReadPixels(0, 0, width, height, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, pixels);
        Color clear = Color.MidnightBlue;
        int other = 0;
        for (int i = 0; i < pixels.Length; i += 4)
        {
          if (pixels[i] != clear.R || pixels[i + 1] != clear.G || pixels[i + 2] != clear.B)
          {
            other++;
          }
        }
        Assert.True(other > pixels.Length / 8, other + " of " + pixels.Length / 4);
      }
    }
  }
}
