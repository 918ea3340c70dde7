/*
 * Checks the rules behind the jobs, mostly without a window: camera angle wrapping and clamping,
 * eye and target geometry in each view, mirrored movement in third person, sphere subdivision, the
 * tuple lookup default, cube index layout, light copying and texture channel order. Near is the
 * shared vector comparison, also used by JobTests. Tests that touch GL open a form through
 * JobTests.Shown to have a current context.
 */
using System;
using System.Linq;
using System.Drawing;
using System.IO;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using sample;
using Xunit;

namespace sample.Tests
{
  /// <summary>The rules the jobs rest on.</summary>
  public class RuleTests
  {
    const double Pi = Math.PI;

    /// <summary>
    /// Vectors count as equal when their difference is shorter than 1e-5.
    /// </summary>
    internal static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).Length < 1e-5f, expected + " != " + actual);

    [Fact]
    public void Camera_wraps_the_heading_once_and_clamps_the_pitch()
    {
      Shape.Camera camera = new Shape.Camera();
      // 7.0 wraps to about 0.717, and -0.5 to 2 pi minus 0.5.
      camera.XAngle = 7.0;
      Assert.Equal(7.0 - 2 * Pi, camera.XAngle, 10);
      camera.XAngle = -0.5;
      Assert.Equal(2 * Pi - 0.5, camera.XAngle, 10);
      // Only one 2 pi is removed, so 4 pi + 1 becomes 2 pi + 1, not 1.
      camera.XAngle = 4 * Pi + 1;
      Assert.Equal(2 * Pi + 1, camera.XAngle, 10);
      camera.YAngle = 2.0;
      Assert.Equal(Pi / 2, camera.YAngle);
      camera.YAngle = -2.0;
      Assert.Equal(-Pi / 2, camera.YAngle);
      // Pitch starts at -pi/2; adding 5 stops at pi/2.
      camera.Rotate(0.0, 5.0);
      Assert.Equal(Pi / 2, camera.YAngle);
    }

    [Fact]
    public void Camera_eye_target_and_figure_swap_between_first_and_third_person()
    {
      Shape.Camera camera = new Shape.Camera();
      // Origin (1,2,3), heading 0 along +x, length 2.
      camera.Origin = new Vector3(1f, 2f, 3f);
      camera.xangle = 0.0;
      camera.Length = 2.0;
      Vector3 ahead = new Vector3(2f, 2f, 3f);
      Near(camera.Origin, camera.Eye);
      // In first person the eye is at the origin and the target and figure one unit ahead, at
      // (2,2,3).
      Near(ahead, camera.Target);
      Near(ahead, camera.People);
      camera.thirdPerson = true;
      // In third person the eye is 2 units out along the heading, (3,2,3), looking back at the
      // origin.
      Near(new Vector3(3f, 2f, 3f), camera.Eye);
      Near(camera.Origin, camera.Target);
      Near(camera.Origin, camera.People);
      camera.yangle = Pi / 2;
      // With pitch pi/2 the eye rises straight up by the length: y 2 + 2 = 4.
      Near(new Vector3(1f, 4f, 3f), camera.Eye);
    }

    [Fact]
    public void Camera_moves_and_tilts_mirrored_in_third_person()
    {
      Shape.Camera camera = new Shape.Camera();
      camera.xangle = 0.0;
      camera.Translate(1.0, 0.0, 2.0);
      // At heading 0, Translate(1, 0, 2) from the origin ends at (2, 0, -1).
      Near(new Vector3(2f, 0f, -1f), camera.Origin);
      camera.Rotate(0.0, 0.2);
      Assert.Equal(0.2, camera.YAngle, 10);
      camera.thirdPerson = true;
      camera.Translate(1.0, 0.5, 2.0);
      // The same horizontal terms now go the other way, back to x 0 and z 0, while the vertical
      // 0.5 still rises.
      Near(new Vector3(0f, 0.5f, 0f), camera.Origin);
      camera.Rotate(0.3, 0.2);
      // In third person a pitch of +0.2 is subtracted, taking 0.2 to 0, while the heading still
      // adds 0.3.
      Assert.Equal(0.0, camera.YAngle, 10);
      Assert.Equal(0.3, camera.XAngle, 10);
    }

    [Fact]
    public void Sphere_sub_quadruples_the_triangles_each_level_and_keeps_them_on_the_radius()
    {
      // One triangle with its corners on the axes at distance 2 from the centre.
      Shape.Vertex[] triangle =
      {
        new Shape.Vertex(Vector2.Zero, Vector3.UnitX, Vector3.UnitX * 2f),
        new Shape.Vertex(Vector2.Zero, Vector3.UnitY, Vector3.UnitY * 2f),
        new Shape.Vertex(Vector2.Zero, Vector3.UnitZ, Vector3.UnitZ * 2f),
      };
      for (int levels = 0; levels < 3; levels++)
      {
        Tuple<Shape.Vertex[], int[]> result = new Shape.Sphere(2f, levels).Sub(triangle, new[] { 0, 1, 2 });
        // Each level splits every triangle in four: 3, 12 and 48 indices for levels 0 to 2.
        Assert.Equal(3 * (int)Math.Pow(4, levels), result.Item2.Length);
        Assert.All(result.Item2, i => Assert.InRange(i, 0, result.Item1.Length - 1));
        // Together with the range check, every returned vertex is referenced by some index.
        Assert.Equal(result.Item1.Length, result.Item2.Distinct().Count());
        Assert.All(result.Item1, v => Assert.Equal(2f, v.Position.Length, 4));
        // Every small triangle keeps the big one's outward winding.
        for (int i = 0; i < result.Item2.Length; i += 3)
        {
          Vector3 a = result.Item1[result.Item2[i]].Position, b = result.Item1[result.Item2[i + 1]].Position, c = result.Item1[result.Item2[i + 2]].Position;
          // The cross product of the edges points the same way as the corner sum, so each triangle
          // faces outward.
          Assert.True(Vector3.Dot(Vector3.Cross(b - a, c - a), a + b + c) > 0f);
        }
      }
    }

    [Fact]
    public void Find_tuple_by_index_gives_an_untextured_face_zero_for_a_face_not_listed()
    {
      Tuple<int, int, bool>[] its = { Tuple.Create(2, 7, true), Tuple.Create(5, 9, false) };
      // The lookup matches on the first item; an index not listed yields (0, 0, false).
      Assert.Equal(Tuple.Create(5, 9, false), Shape.FindTupleByIndex(its, 5));
      Assert.Equal(Tuple.Create(0, 0, false), Shape.FindTupleByIndex(its, 3));
    }

    [Fact]
    public void Cube_faces_list_the_corners_that_lie_on_their_normals_side()
    {
      Shape.Cube cube = new Shape.Cube(1f, 2f, 3f);
      // Face order is +Z, +Y, +X, -Y, -X, -Z; 36 indices are 6 faces of two triangles of three
      // corners.
      Vector3[] normals = { Vector3.UnitZ, Vector3.UnitY, Vector3.UnitX, -Vector3.UnitY, -Vector3.UnitX, -Vector3.UnitZ };
      Assert.Equal(36, cube.eArray.Length);
      for (int face = 0; face < 6; face++)
      {
        for (int j = 0; j < 6; j++)
        {
          Assert.True(Vector3.Dot(cube.vertices[cube.eArray[face * 6 + j]], normals[face]) > 0f, "face " + face);
        }
      }
      // Index 0 moves the drawing by corner 0, which must put the low corner at the position.
      Near(Vector3.Zero, cube.vertices[cube.Index] + cube.vertices[6]);
      // Corners 0 and 6 are opposite: their difference is the full size (1,2,3).
      Near(new Vector3(1f, 2f, 3f), cube.vertices[0] - cube.vertices[6]);
    }

    [Fact]
    public void Cube_draw_fills_every_face_and_not_face_zero_six_times()
    {
      using (loopForm form = JobTests.Shown())
      {
        int all = form.glControl.ClientSize.Width * form.glControl.ClientSize.Height;
        // Lighting and texturing are off so the plain white colour reaches the pixels against
        // black.
        GL.Disable(EnableCap.Lighting);
        GL.Disable(EnableCap.Texture2D);
        GL.ClearColor(Color.Black);
        GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
        GL.MatrixMode(MatrixMode.Projection);
        GL.LoadIdentity();
        // The box from -1 to 1 holds the unit cube drawn from -0.5 to 0.5.
        GL.Ortho(-1, 1, -1, 1, -10, 10);
        // Looking straight down: face 0 (+Z) is seen edge on, face 1 (+Y) fills the middle.
        GL.MatrixMode(MatrixMode.Modelview);
        GL.LoadIdentity();
        GL.Rotate(90f, Vector3.UnitX);
        GL.Color3(Color.White);
        form.DrawCube(new Shape.Cube(1f, 1f, 1f), -0.5f, -0.5f, -0.5f);
        int lit = JobTests.PixelsOtherThan(form, Color.Black);
        // More than an eighth of the control must be lit.
        Assert.True(lit > all / 8, lit + " of " + all);
      }
    }

    [Fact]
    public void Hlight_copy_takes_the_new_index_and_shares_its_arrays()
    {
      Shape.HLight light = new Shape.HLight(LightName.Light0);
      light.IsOpen = true;
      // The copy takes the new light index and keeps IsOpen.
      Shape.HLight copy = light.Copy(LightName.Light2);
      Assert.Equal(LightName.Light2, copy.Index);
      Assert.True(copy.IsOpen);
      copy.Diffuse[0] = 0.25f;
      // The arrays are shared by reference, so writing the copy's Diffuse changes the original.
      Assert.Equal(0.25f, light.Diffuse[0]);
      Assert.Same(light.Location, copy.Location);
      Assert.Same(light.Specular, copy.Specular);
    }

    [Fact]
    public void Texture_load_keeps_red_and_blue_in_place()
    {
      string path = Path.Combine(Path.GetTempPath(), "sample-tests-red.png");
      using (Bitmap bitmap = new Bitmap(2, 2))
      {
        using (Graphics g = Graphics.FromImage(bitmap))
        {
          // Red 200 differs from blue 30, so a swap of those channels would show.
          g.Clear(Color.FromArgb(255, 200, 10, 30));
        }
        bitmap.Save(path);
      }
      using (loopForm form = JobTests.Shown())
      {
        // Both Load overloads, one path and an array of paths, must upload the same pixels.
        foreach (int texture in new[] { TexTure.Load(path), TexTure.Load(new[] { path })[0] })
        {
          byte[] pixels = new byte[2 * 2 * 4];
          GL.BindTexture(TextureTarget.Texture2D, texture);
          GL.GetTexImage(TextureTarget.Texture2D, 0, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, pixels);
          // The first pixel read back as RGBA must keep the order the bitmap was drawn with.
          Assert.Equal(new byte[] { 200, 10, 30, 255 }, new[] { pixels[0], pixels[1], pixels[2], pixels[3] });
        }
      }
    }
  }
}
