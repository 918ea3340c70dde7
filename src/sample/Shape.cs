/*
 * Builds and draws simple OpenGL shapes, and holds the camera and light state a scene around them
 * uses. Each Primitive uploads its geometry into GL buffers when Init runs. Its Draw calls Init
 * itself while IsCreate is false, so a GL context must be current before the first draw. Sphere
 * refines an octahedron into triangles pushed out to its radius, and Cube draws its six faces one
 * at a time, each optionally textured with generated coordinates. Camera turns an origin, two
 * angles and a distance into eye and target points, and HLight pushes one fixed-function light's
 * settings to GL. Small F# function classes carry matching and printing, and the printing goes to
 * Console.Out.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using Microsoft.FSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace sample
{
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class Shape
{
  /// <summary>
  /// Prints any value to Console.Out in F#'s %A structured form, followed by a newline; PrintFunc
  /// reaches it for each type T.
  /// </summary>
  internal static void PrintArray<T>(T array)
  {
    PrintfFormat<FSharpFunc<T, Unit>, TextWriter, Unit, Unit> format = new PrintfFormat<FSharpFunc<T, Unit>, TextWriter, Unit, Unit, T>("%A");
    PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<T, Unit>>(Console.Out, format).Invoke(array);
  }
  /// <summary>
  /// Returns the first tuple in its whose Item1 equals index, checked by IndexMatcher through
  /// ArrayModule.TryFind. When none matches, TryFind gives None, which is null here, and the result
  /// is (0, 0, false): face slot 0, no texture, no stretch. For example, with its holding only (3,
  /// 7, true), index 3 gives that tuple and index 1 gives (0, 0, false).
  /// </summary>
  internal static Tuple<int, int, bool> FindTupleByIndex(Tuple<int, int, bool>[] its, int index)
  {
    FSharpOption<Tuple<int, int, bool>> found = ArrayModule.TryFind<Tuple<int, int, bool>>(new IndexMatcher(index), its);
    if (found == null)
    {
      return new Tuple<int, int, bool>(0, 0, false);
    }
    return found.Value;
  }
  /// <summary>
  /// One sphere vertex as it sits in the GL vertex buffer; equality and hashing cover all three
  /// fields.
  /// </summary>
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public struct Vertex : IEquatable<Shape.Vertex>, IStructuralEquatable
  {
    /// <summary>
    /// The field order TexCoord, Normal, Position is the T2fN3fV3f interleaved layout Sphere.Draw
    /// declares. That is 2 + 3 + 3 floats, 32 bytes a vertex, the size Sphere.Init multiplies by.
    /// Reordering or adding a field would make GL read the wrong bytes.
    /// </summary>
    public Vector2 TexCoord;
    public Vector3 Normal;
    public Vector3 Position;
    public int GetHashCode(IEqualityComparer comp)
    {
      int hash = 0;
      // Each step adds the field's hash and a fixed constant to the running hash shifted left 6
      // and right 2. The result therefore depends on field order (Position, then Normal, then
      // TexCoord), and two vertices that only swap Normal and Position generally hash differently.
      hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vector3>(comp, this.Position) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vector3>(comp, this.Normal) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vector2>(comp, this.TexCoord) + ((hash << 6) + (hash >> 2)));
      return hash;
    }
    public override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Returns false for anything that is not a Vertex, null included. Otherwise it compares
    /// TexCoord, Normal and Position in that order through the given comparer and stops at the
    /// first mismatch.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Shape.Vertex>(obj))
      {
        return false;
      }
      Shape.Vertex other = (Shape.Vertex)obj;
      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Vector2>(comp, this.TexCoord, other.TexCoord)
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Vector3>(comp, this.Normal, other.Normal)
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Vector3>(comp, this.Position, other.Position);
    }
    public Vertex(Vector2 v, Vector3 n, Vector3 p)
    {
      this.TexCoord = v;
      this.Normal = n;
      this.Position = p;
    }
    /// <summary>
    /// Compares the three fields with F#'s ER equality rather than a supplied comparer;
    /// Equals(object) forwards here once its type test passes.
    /// </summary>
    public bool Equals(Shape.Vertex obj)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Vector2>(this.TexCoord, obj.TexCoord)
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Vector3>(this.Normal, obj.Normal)
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Vector3>(this.Position, obj.Position);
    }
    public override bool Equals(object obj)
    {
      return LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Shape.Vertex>(obj) && this.Equals((Shape.Vertex) obj);
    }
  }
  /// <summary>
  /// Base for shapes that own one GL vertex buffer and one index buffer. Subclasses fill the ids
  /// and set bCreate in Init, and their Draw methods call Init first while bCreate is false.
  /// </summary>
  [Serializable, AbstractClass, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class Primitive
  {
    /// <summary>
    /// True once Init has uploaded the buffers; setting IsCreate back to false makes the next Draw
    /// run Init again and generate new buffer ids.
    /// </summary>
    internal bool bCreate;
    internal int vertexBufferId;
    internal int indexBufferId;
    /// <summary>
    /// Number of indices to draw; only Sphere.Init sets it, because Cube draws a fixed six indices
    /// per face.
    /// </summary>
    internal int count;
    public int VertexBufferId
    {
      get
      {
        return this.vertexBufferId;
      }
      set
      {
        this.vertexBufferId = value;
      }
    }
    public int IndexBufferId
    {
      get
      {
        return this.indexBufferId;
      }
      set
      {
        this.indexBufferId = value;
      }
    }
    public int IndexCount
    {
      get
      {
        return this.count;
      }
      set
      {
        this.count = value;
      }
    }
    public bool IsCreate
    {
      get
      {
        return this.bCreate;
      }
      set
      {
        this.bCreate = value;
      }
    }
    /// <summary>
    /// Draw builds on demand, so each Init must set bCreate once its buffers exist.
    /// </summary>
    public abstract void Draw();
    public abstract void Init();
    /// <summary>
    /// Each read returns a new InitAction, whose Invoke only returns null, F#'s unit value.
    /// </summary>
    public FSharpFunc<Unit, Unit> InitQ
    {
      get
      {
        return new InitAction();
      }
    }
  }
  [Serializable]
  internal class InitAction : FSharpFunc<Unit, Unit>
  {
    internal InitAction()
    {
    }
    public override Unit Invoke(Unit unitVar0)
    {
      return null;
    }
  }
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class Sphere : Shape.Primitive
  {
    /// <summary>
    /// radius scales every vertex position; levels is how many times Sub splits each triangle into
    /// four, so the mesh holds 8 × 4^levels triangles.
    /// </summary>
    internal float radius;
    internal int levels;
    public Sphere(float radius, int levels)
    {
      this.radius = radius;
      this.levels = levels;
    }
    /// <summary>
    /// Builds the buffers on first use, then binds both and declares the T2fN3fV3f layout at offset
    /// zero of the bound array buffer. count indices are drawn as unsigned ints, matching the int[]
    /// Init uploads.
    /// </summary>
    public override void Draw()
    {
      if (!this.bCreate)
      {
        this.Init();
      }
      GL.BindBuffer(BufferTarget.ArrayBuffer, this.vertexBufferId);
      GL.BindBuffer(BufferTarget.ElementArrayBuffer, this.indexBufferId);
      GL.InterleavedArrays(InterleavedArrayFormat.T2fN3fV3f, 0, IntPtr.Zero);
      GL.DrawElements(BeginMode.Triangles, this.count, DrawElementsType.UnsignedInt, IntPtr.Zero);
    }
    public override void Init()
    {
      // The six points at ±radius on each axis are the corners of an octahedron; each has its unit
      // axis as normal and texture coordinate (0, 0).
      Shape.Vertex[] corners = ArrayModule.Create<Shape.Vertex>(6, default(Shape.Vertex));
      corners[0] = new Shape.Vertex(new Vector2(0f, 0f), Vector3.UnitX, Vector3.UnitX * this.radius);
      corners[1] = new Shape.Vertex(new Vector2(0f, 0f), Vector3.UnitY, Vector3.UnitY * this.radius);
      corners[2] = new Shape.Vertex(new Vector2(0f, 0f), Vector3.UnitZ, Vector3.UnitZ * this.radius);
      corners[3] = new Shape.Vertex(new Vector2(0f, 0f), -Vector3.UnitX, -Vector3.UnitX * this.radius);
      corners[4] = new Shape.Vertex(new Vector2(0f, 0f), -Vector3.UnitY, -Vector3.UnitY * this.radius);
      corners[5] = new Shape.Vertex(new Vector2(0f, 0f), -Vector3.UnitZ, -Vector3.UnitZ * this.radius);
      // Eight triangles, three indices each, one per octant, naming corners by their position in
      // corners; the first, 1, 2, 0, joins +Y, +Z and +X.
      int[] faces = new int[]{
				1,
				2,
				0,
				0,
				2,
				4,
				0,
				4,
				5,
				5,
				1,
				0,
				1,
				3,
				2,
				4,
				2,
				3,
				4,
				3,
				5,
				1,
				5,
				3
			};
      // With levels 0 this returns the 6 corners and 24 indices unchanged. With levels 2 it gives
      // 128 triangles, 384 indices and 192 vertices, because Subdivide emits six unshared vertices
      // for each input triangle.
      Tuple<Shape.Vertex[], int[]> subdivided = this.Sub(corners, faces);
      Shape.Vertex[] vertices = subdivided.Item1;
      int[] indices = subdivided.Item2;
      int vertexBuffer;
      int indexBuffer;
      GL.GenBuffers(1, out vertexBuffer);
      GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
      // 32 is the byte size of one Vertex, eight floats, matching the stride Draw declares.
      GL.BufferData<Shape.Vertex>(BufferTarget.ArrayBuffer, new IntPtr(32 * vertices.Length), vertices, BufferUsageHint.StaticDraw);
      GL.GenBuffers(1, out indexBuffer);
      GL.BindBuffer(BufferTarget.ElementArrayBuffer, indexBuffer);
      GL.BufferData<int>(BufferTarget.ElementArrayBuffer, new IntPtr(sizeof(int) * indices.Length), indices, BufferUsageHint.StaticDraw);
      // Ids and count are stored only after both uploads, with bCreate last, so Draw keeps calling
      // Init until one build has run to the end.
      this.vertexBufferId = vertexBuffer;
      this.indexBufferId = indexBuffer;
      this.count = indices.Length;
      this.bCreate = true;
    }
    /// <summary>
    /// Splits every triangle into four through Subdivide, levels times; with levels 0 the
    /// vertices and indices come back as they are.
    /// </summary>
    public Tuple<Shape.Vertex[], int[]> Sub(Shape.Vertex[] vertices, int[] indices)
    {
      // Each pass reads the previous pass's arrays and swaps in new ones. indices must hold whole
      // triangles, since the loop steps three at a time and reads i + 1 and i + 2.
      for (int level = 0; level < this.levels; level++)
      {
        List<Shape.Vertex> newVertices = new List<Shape.Vertex>();
        List<int> newIndices = new List<int>();
        for (int i = 0; i < indices.Length; i += 3)
        {
          Tuple<Shape.Vertex[], int[]> part = this.Subdivide(vertices[indices[i]], vertices[indices[i + 1]], vertices[indices[i + 2]]);
          // The part's indices count from its own first vertex.
          int offset = newVertices.Count;
          newVertices.AddRange(part.Item1);
          foreach (int index in part.Item2)
          {
            // Example: the third input triangle's part starts at offset 12, so its local index 4
            // becomes 16.
            newIndices.Add(index + offset);
          }
        }
        vertices = newVertices.ToArray();
        indices = newIndices.ToArray();
      }
      return new Tuple<Shape.Vertex[], int[]>(vertices, indices);
    }
    /// <summary>
    /// The normalized midpoint of the two positions is the normal, and scaled by radius it is the
    /// position, so new points lie on the sphere. For +X and +Y at radius 2, the midpoint (1, 1, 0)
    /// normalizes to about (0.707, 0.707, 0) and the position is about (1.414, 1.414, 0). The
    /// texture coordinate is the plain midpoint.
    /// </summary>
    public Shape.Vertex GetMidValue(Shape.Vertex first, Shape.Vertex second)
    {
      Vector3 normal = Vector3.Normalize(Vector3.Lerp(first.Position, second.Position, 0.5f));
      Vector3 position = normal * this.radius;
      Vector2 texCoord = Vector2.Lerp(first.TexCoord, second.TexCoord, 0.5f);
      return new Shape.Vertex(texCoord, normal, position);
    }
    /// <summary>
    /// Splits one triangle into four. Slots 0, 3 and 5 hold the corners, and 1, 2 and 4 hold the
    /// midpoints of v1–v2, v3–v1 and v2–v3. The triangles are the corner at v1 (0,1,2), the middle
    /// (2,1,4), the corner at v2 (4,1,3) and the corner at v3 (2,4,5), each wound like v1, v2, v3.
    /// </summary>
    public Tuple<Shape.Vertex[], int[]> Subdivide(Shape.Vertex v1, Shape.Vertex v2, Shape.Vertex v3)
    {
      Shape.Vertex[] vertices = ArrayModule.Create<Shape.Vertex>(6, default(Shape.Vertex));
      vertices[0] = v1;
      vertices[1] = this.GetMidValue(v1, v2);
      vertices[2] = this.GetMidValue(v3, v1);
      vertices[3] = v2;
      vertices[4] = this.GetMidValue(v2, v3);
      vertices[5] = v3;
      int[] indices = ArrayModule.Create<int>(12, 0);
      indices[0] = 0;
      indices[1] = 1;
      indices[2] = 2;
      indices[3] = 2;
      indices[4] = 1;
      indices[5] = 4;
      indices[6] = 4;
      indices[7] = 1;
      indices[8] = 3;
      indices[9] = 2;
      indices[10] = 4;
      indices[11] = 5;
      return new Tuple<Shape.Vertex[], int[]>(vertices, indices);
    }
  }
  /// <summary>
  /// A generic F# function value: Specialize&lt;T&gt; makes a PrintFunc&lt;T&gt; that hands its
  /// argument to PrintArray.
  /// </summary>
  [Serializable]
  internal class PrintTypeFunc : FSharpTypeFunc
  {
    internal PrintTypeFunc()
    {
    }
    public override object Specialize<T>()
    {
      return new PrintFunc<T>(this);
    }
  }
  [Serializable]
  internal class PrintFunc<T> : FSharpFunc<T, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Shape.PrintTypeFunc Owner;
    [DebuggerNonUserCode]
    internal PrintFunc(Shape.PrintTypeFunc owner)
    {
      this.Owner = owner;
    }
    [DebuggerNonUserCode]
    public override Unit Invoke(T array)
    {
      Shape.PrintArray<T>(array);
      return null;
    }
  }
  /// <summary>
  /// A box centred on its own origin, drawn face by face from one position buffer and one index
  /// buffer, with an optional texture on each face.
  /// </summary>
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Cube : Shape.Primitive
  {
    /// <summary>
    /// cubeIndex picks the corner DrawTexTure translates by; values outside 0 to 7 leave the box at
    /// the current origin.
    /// </summary>
    internal int cubeIndex;
    internal Color color;
    internal Vector3[] vertices;
    internal int[] eArray;
    /// <summary>
    /// Corners centred on the cube's own origin: 0 to 1 runs along X, 0 to 3 along Y, 0 to 4
    /// along Z, so corner 0 is the high one and an Index of 0 puts the low corner at the drawing
    /// position.
    /// </summary>
    public Cube(float width, float height, float depth)
    {
      // Half extents, so each edge spans the full width, height or depth: width 2 puts the x
      // corners at ±1.
      float x = width / 2f;
      float y = height / 2f;
      float z = depth / 2f;
      this.vertices = new Vector3[]{
				new Vector3(x, y, z),
				new Vector3(-x, y, z),
				new Vector3(-x, -y, z),
				new Vector3(x, -y, z),
				new Vector3(x, y, -z),
				new Vector3(-x, y, -z),
				new Vector3(-x, -y, -z),
				new Vector3(x, -y, -z)
			};
      // Six ints a face in DrawTexTure's face order, since it draws face k from byte k * 24.
      this.eArray = new int[]{
				0, 1, 2, 0, 2, 3,
				4, 5, 1, 4, 1, 0,
				4, 0, 3, 4, 3, 7,
				3, 2, 6, 3, 6, 7,
				1, 5, 6, 1, 6, 2,
				5, 4, 7, 5, 7, 6
			};
    }
    public int Index
    {
      get
      {
        return this.cubeIndex;
      }
      set
      {
        this.cubeIndex = value;
      }
    }
    public Color Color
    {
      get
      {
        return this.color;
      }
      set
      {
        this.color = value;
      }
    }
    /// <summary>
    /// Uploads the eight corner positions, 12 bytes each, and the 36 face indices. Unlike Sphere it
    /// leaves count unset, since DrawTexTure draws six indices per face.
    /// </summary>
    public override void Init()
    {
      int vertexBuffer;
      int indexBuffer;
      GL.GenBuffers(1, out vertexBuffer);
      GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
      GL.BufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(Vector3.SizeInBytes * this.vertices.Length), this.vertices, BufferUsageHint.StaticDraw);
      this.vertexBufferId = vertexBuffer;
      // Writes the new vertex buffer id to Console.Out each time Init runs.
      PrintfFormat<FSharpFunc<int, Unit>, TextWriter, Unit, Unit> format = new PrintfFormat<FSharpFunc<int, Unit>, TextWriter, Unit, Unit, int>("vID:%i");
      PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<int, Unit>>(Console.Out, format).Invoke(vertexBuffer);
      GL.GenBuffers(1, out indexBuffer);
      GL.BindBuffer(BufferTarget.ElementArrayBuffer, indexBuffer);
      GL.BufferData<int>(BufferTarget.ElementArrayBuffer, new IntPtr(sizeof(int) * this.eArray.Length), this.eArray, BufferUsageHint.StaticDraw);
      this.indexBufferId = indexBuffer;
      this.bCreate = true;
      // The seed is this object's hash code, so the colour varies between cubes but repeats if the
      // same cube runs Init again. Next(0, 255) yields 0 to 254 for each channel.
      Random random = new Random(this.GetHashCode());
      this.Color = Color.FromArgb(random.Next(0, 255), random.Next(0, 255), random.Next(0, 255));
    }
    public override void Draw()
    {
      // All six faces, untextured; a face left out of the list would draw slot 0 again.
      this.DrawTexTure(ArrayModule.Initialize<Tuple<int, int, bool>>(6, FSharpFunc<int, Tuple<int, int, bool>>.FromConverter(face => new Tuple<int, int, bool>(face, 0, false))));
    }
    /// <summary>
    /// An absent stretch counts as false.
    /// </summary>
    public void DrawTexTure(int index, int texId, [OptionalArgument] FSharpOption<bool> stretch)
    {
      bool stretchFace = (stretch != null) ? stretch.Value : false;
      // Passes a one-entry list, so only slot index draws with texId. Every other slot finds no
      // entry and draws face 0 untextured, with that slot's normal.
      this.DrawTexTure(ArrayModule.Create<Tuple<int, int, bool>>(1, new Tuple<int, int, bool>(index, texId, stretchFace)));
    }
    /// <summary>
    /// Binds both buffers and declares tightly packed V3f positions before drawing the six slots.
    /// Each slot has a fixed normal and gets whatever FindTupleByIndex returns for it.
    /// </summary>
    public void DrawTexTure(Tuple<int, int, bool>[] its)
    {
      if (!this.bCreate)
      {
        this.Init();
      }
      GL.BindBuffer(BufferTarget.ArrayBuffer, this.vertexBufferId);
      GL.BindBuffer(BufferTarget.ElementArrayBuffer, this.indexBufferId);
      GL.InterleavedArrays(InterleavedArrayFormat.V3f, 0, IntPtr.Zero);
      // Push and PopMatrix bracket the corner translation, so drawing after this call starts from
      // the caller's modelview matrix.
      GL.PushMatrix();
      if (this.cubeIndex >= 0 && this.cubeIndex < 8)
      {
        // Example: with width 2, Index 6 shifts by (-1, -1, -1), so the box spans -2 to 0 on x and
        // corner 0 lands on the drawing origin.
        GL.Translate(this.vertices[this.cubeIndex]);
      }
      // Slot order fixes the normals: +Z, +Y, +X, -Y, -X, -Z. The tuple's Item1, not the slot,
      // decides which six indices are drawn.
      this.DrawTexTure(Shape.FindTupleByIndex(its, 0), Vector3.UnitZ, new int[]{
				0,
				1,
				2,
				0,
				2,
				3
			});
      this.DrawTexTure(Shape.FindTupleByIndex(its, 1), Vector3.UnitY, new int[]{
				4,
				5,
				1,
				4,
				1,
				0
			});
      this.DrawTexTure(Shape.FindTupleByIndex(its, 2), Vector3.UnitX, new int[]{
				4,
				0,
				3,
				4,
				3,
				7
			});
      this.DrawTexTure(Shape.FindTupleByIndex(its, 3), -Vector3.UnitY, new int[]{
				3,
				2,
				6,
				3,
				6,
				7
			});
      this.DrawTexTure(Shape.FindTupleByIndex(its, 4), -Vector3.UnitX, new int[]{
				1,
				5,
				6,
				1,
				6,
				2
			});
      this.DrawTexTure(Shape.FindTupleByIndex(its, 5), -Vector3.UnitZ, new int[]{
				5,
				4,
				7,
				5,
				7,
				6
			});
      GL.PopMatrix();
    }
    /// <summary>
    /// Draws six indices starting at byte faceIndex × 24, since a face is six 4-byte ints, so face
    /// 2 starts at byte 48. faceIndex must be 0 to 5 to stay inside the 36 uploaded indices.
    /// </summary>
    public void DrawTexTure(Tuple<int, int, bool> ts, Vector3 vector, int[] indices)
    {
      int textureId = ts.Item2;
      int faceIndex = ts.Item1;
      bool stretch = ts.Item3;
      // Texture id 0 means no texture: nothing is bound and no coordinates are generated.
      if (textureId != 0)
      {
        GL.BindTexture(TextureTarget.Texture2D, textureId);
        this.GenTexture(vector, stretch);
      }
      // One normal for the whole face, because the buffer holds positions only.
      GL.Normal3(vector);
      GL.DrawElements(BeginMode.Triangles, 6, DrawElementsType.UnsignedInt, new IntPtr(faceIndex * 24));
      // Generation is switched off after every face, so an untextured face drawn next does not
      // pick up the planes GenTexture set.
      GL.Disable(EnableCap.TextureGenS);
      GL.Disable(EnableCap.TextureGenT);
      GL.Disable(EnableCap.TextureGenR);
      GL.Disable(EnableCap.TextureGenQ);
    }
    /// <summary>
    /// Has GL compute s and t from object-space position, each as the dot product of its plane with
    /// (x, y, z, 1). The face normal picks which two axes feed s and t, so both run along the face.
    /// </summary>
    public void GenTexture(Vector3 vector, bool stretch)
    {
      GL.Enable(EnableCap.TextureGenS);
      GL.Enable(EnableCap.TextureGenT);
      GL.TexGen(TextureCoordName.S, TextureGenParameter.TextureGenMode, (int)TextureGenMode.ObjectLinear);
      GL.TexGen(TextureCoordName.T, TextureGenParameter.TextureGenMode, (int)TextureGenMode.ObjectLinear);
      float[] planeS = new float[]{
				1f,
				0f,
				0f,
				0f
			};
      float[] planeT = new float[]{
				0f,
				1f,
				0f,
				0f
			};
      // Without stretch, coordinates equal object units and the texture repeats once per unit.
      // With stretch, each axis is divided by its edge length and shifted by 0.5, so a face from
      // -w/2 to w/2 maps to 0 to 1.
      float offset = 0f;
      float scaleT = 1f;
      float scaleS = 1f;
      if (stretch)
      {
        offset = 0.5f;
      }
      if (vector == Vector3.UnitY || vector == -Vector3.UnitY)
      {
        if (stretch)
        {
          // vertices[0] - vertices[1] is (width, 0, 0) and vertices[0] - vertices[4] is (0, 0,
          // depth). So for width 4, scaleS is 0.25 and x = -2 gives s = -0.5 + 0.5 = 0.
          scaleS = 1f / (this.vertices[0] - this.vertices[1]).Length;
          scaleT = 1f / (this.vertices[0] - this.vertices[4]).Length;
        }
        planeS = new float[]{
					scaleS,
					0f,
					0f,
					offset
				};
        planeT = new float[]{
					0f,
					0f,
					scaleT,
					offset
				};
      }
      if (vector == Vector3.UnitZ || vector == -Vector3.UnitZ)
      {
        if (stretch)
        {
          scaleS = 1f / (this.vertices[0] - this.vertices[1]).Length;
          // vertices[0] - vertices[3] is (0, height, 0), so on the ±Z faces t runs along y, scaled
          // by height.
          scaleT = 1f / (this.vertices[0] - this.vertices[3]).Length;
        }
        planeS = new float[]{
					scaleS,
					0f,
					0f,
					offset
				};
        planeT = new float[]{
					0f,
					scaleT,
					0f,
					offset
				};
      }
      if (vector == Vector3.UnitX || vector == -Vector3.UnitX)
      {
        if (stretch)
        {
          scaleS = 1f / (this.vertices[0] - this.vertices[4]).Length;
          scaleT = 1f / (this.vertices[0] - this.vertices[3]).Length;
        }
        // The ±X faces take s from z and t from y. A vector equal to none of the six axis vectors
        // matches no branch and keeps the plain x and y planes.
        planeS = new float[]{
					0f,
					0f,
					scaleS,
					offset
				};
        planeT = new float[]{
					0f,
					scaleT,
					0f,
					offset
				};
      }
      GL.TexGen(TextureCoordName.S, TextureGenParameter.ObjectPlane, planeS);
      GL.TexGen(TextureCoordName.T, TextureGenParameter.ObjectPlane, planeT);
    }
    [CompilationArgumentCounts(new int[]
		{
			1,
			1
		})]
    internal void drawTexture<TIndex, TTexture>(TIndex index, TTexture texID)
    {
    }
  }
  /// <summary>
  /// Predicate for FindTupleByIndex: true when a tuple's Item1 equals the stored index.
  /// </summary>
  [Serializable]
  internal class IndexMatcher : FSharpFunc<Tuple<int, int, bool>, bool>
  {
    public int index;
    internal IndexMatcher(int index)
    {
      this.index = index;
    }
    public override bool Invoke(Tuple<int, int, bool> p)
    {
      return p.Item1 == this.index;
    }
  }
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Camera
  {
    /// <summary>
    /// origin is the figure's position, xangle the heading in the XZ plane, yangle the pitch and
    /// length the third-person eye distance. Direction turns them into a point, and Eye and Target
    /// choose between that point and origin by mode.
    /// </summary>
    internal Vector3 origin;
    internal double length;
    internal double yangle;
    internal double xangle;
    internal bool thirdPerson;
    /// <summary>
    /// Starts at the world origin in first person, level and facing +Z (xangle π/2), with the
    /// third-person eye one unit from the figure.
    /// </summary>
    public Camera()
    {
      this.origin = Vector3.Zero;
      this.length = 1.0;
      this.yangle = 0.0;
      this.xangle = Math.PI / 2.0;
      this.thirdPerson = false;
    }
    public bool IsThirdPerson
    {
      get
      {
        return this.thirdPerson;
      }
      // Every assignment turns xangle by π, even one that keeps the mode, and writes the field
      // directly, skipping XAngle's wrapping. Switching mode keeps the view heading: in first
      // person the eye at origin looks toward heading a. In third person the eye sits at heading a
      // + π, length away, and looks back through origin, still toward a.
      set
      {
        this.xangle += Math.PI;
        this.thirdPerson = value;
      }
    }
    public Vector3 Eye
    {
      // First person puts the eye at origin; third person puts it on the Direction point, length
      // from origin.
      get
      {
        Vector3 result = this.Origin;
        if (this.thirdPerson)
        {
          result = this.Direction;
        }
        return result;
      }
    }
    public Vector3 People
    {
      // Gives the same point as Target in both modes: the Direction point in first person, origin
      // in third.
      get
      {
        Vector3 result = this.Origin;
        if (!this.thirdPerson)
        {
          result = this.Direction;
        }
        return result;
      }
    }
    public Vector3 Target
    {
      // Target is the reverse of Eye: the Direction point one unit ahead in first person, origin
      // in third.
      get
      {
        Vector3 result = this.Direction;
        if (this.thirdPerson)
        {
          result = this.Origin;
        }
        return result;
      }
    }
    public Vector3 Origin
    {
      get
      {
        return this.origin;
      }
      set
      {
        this.origin = value;
      }
    }
    public double Length
    {
      get
      {
        return this.length;
      }
      // Negative values become 0.1; zero and positive values are kept as given.
      set
      {
        if (value < 0.0)
        {
          this.length = 0.1;
          return;
        }
        this.length = value;
      }
    }
    public double YAngle
    {
      get
      {
        return this.yangle;
      }
      // Pitch is clamped to ±π/2, straight up or down; 2.0, for example, is stored as about 1.571.
      set
      {
        if (value > Math.PI / 2.0)
        {
          this.yangle = Math.PI / 2.0;
          return;
        }
        if (value < -Math.PI / 2.0)
        {
          this.yangle = -Math.PI / 2.0;
          return;
        }
        this.yangle = value;
      }
    }
    public double XAngle
    {
      get
      {
        return this.xangle;
      }
      // Wraps by a single turn: 7.0 becomes about 0.717 and -1.0 about 5.283. A value more than
      // one turn out, such as 13.0, is still above 2π after the step; exactly 0 and 2π are kept.
      set
      {
        if (value > 2.0 * Math.PI)
        {
          this.xangle = value - 2.0 * Math.PI;
          return;
        }
        if (value < 0.0)
        {
          this.xangle = value + 2.0 * Math.PI;
          return;
        }
        this.xangle = value;
      }
    }
    public double PeopleAngle
    {
      get
      {
        // Heading plus a quarter turn, unwrapped; with the starting xangle of π/2 it is π.
        return this.xangle + Math.PI / 2.0;
      }
    }
    public Vector3 Direction
    {
      get
      {
        // A point on a sphere around origin, radius 1 in first person and length in third. Heading
        // xangle turns in the XZ plane from +X toward +Z, and pitch yangle lifts the point toward
        // +Y. At the start, xangle π/2 and yangle 0 give origin + (0, 0, 1).
        double distance = 1.0;
        if (this.thirdPerson)
        {
          distance = this.length;
        }
        double horizontal = Math.Cos(this.yangle) * distance;
        return new Vector3((float)(this.origin.X + horizontal * Math.Cos(this.xangle)), (float)(this.origin.Y + distance * Math.Sin(this.yangle)), (float)(this.origin.Z + horizontal * Math.Sin(this.xangle)));
      }
    }
    /// <summary>
    /// Moves origin by x sideways, y up and z along the heading. With xangle π/2, sinX is 1 and
    /// cosX 0, so dx = x and dz = z, and z = 1 steps toward +Z, the way Direction points.
    /// </summary>
    public void Translate(double x, double y, double z)
    {
      double sinX = Math.Sin(this.xangle);
      double cosX = Math.Cos(this.xangle);
      double dx = x * sinX + z * cosX;
      double dz = z * sinX - x * cosX;
      // In third person xangle carries the extra π from IsThirdPerson, which negates both sine and
      // cosine; negating dx and dz undoes that, so movement stays relative to the heading it had
      // in first person.
      if (this.thirdPerson)
      {
        dx = -dx;
        dz = -dz;
      }
      double newX = this.origin.X + dx;
      double newY = this.origin.Y + y;
      double newZ = this.origin.Z + dz;
      // Writes the heading with its sine and cosine, then the new position, to Console.Out. Each
      // curried printer takes its three doubles through a chain of forwarder objects.
      FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>> printer;
      PrintfFormat<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>, TextWriter, Unit, Unit> format = new PrintfFormat<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>, TextWriter, Unit, Unit, Tuple<double, double, double>>("angle:%f, sinx:%f, cosx:%f");
      printer = PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>>(Console.Out, format);
      FSharpFunc<double, double>.InvokeFast<double, Unit>(new FirstArgForwarder(printer), this.xangle, sinX, cosX);
      format = new PrintfFormat<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>, TextWriter, Unit, Unit, Tuple<double, double, double>>("x:%f, y:%f, z:%f");
      printer = PrintfModule.PrintFormatLineToTextWriter<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>>(Console.Out, format);
      FSharpFunc<double, double>.InvokeFast<double, Unit>(new FirstArgForwarderAlt(printer), newX, newY, newZ);
      // The position is summed in double and stored in float.
      this.origin = new Vector3((float)newX, (float)newY, (float)newZ);
    }
    public void Rotate(double x, double y)
    {
      // Adds x to the heading and y to the pitch, inverting pitch in third person, and stores both
      // through the setters so pitch is clamped and heading wrapped. Example: pitch 1.5 plus y 0.2
      // is stored as π/2.
      double newXAngle = this.xangle + x;
      double deltaY = y;
      if (this.thirdPerson)
      {
        deltaY = -y;
      }
      double newYAngle = this.yangle + deltaY;
      this.YAngle = newYAngle;
      this.XAngle = newXAngle;
    }
  }
  /// <summary>
  /// Last link of the chain FirstArgForwarder starts: applies the third double to the printer and
  /// returns unit.
  /// </summary>
  [Serializable]
  internal class LastArgForwarder : FSharpFunc<double, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<double, Unit> clo3;
    internal LastArgForwarder(FSharpFunc<double, Unit> clo3)
    {
      this.clo3 = clo3;
    }
    public override Unit Invoke(double arg30)
    {
      return this.clo3.Invoke(arg30);
    }
  }
  /// <summary>
  /// Applies the second double and wraps the remaining one-argument function in LastArgForwarder.
  /// </summary>
  [Serializable]
  internal class MiddleArgForwarder : FSharpFunc<double, FSharpFunc<double, Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<double, FSharpFunc<double, Unit>> clo2;
    internal MiddleArgForwarder(FSharpFunc<double, FSharpFunc<double, Unit>> clo2)
    {
      this.clo2 = clo2;
    }
    public override FSharpFunc<double, Unit> Invoke(double arg20)
    {
      FSharpFunc<double, Unit> next = this.clo2.Invoke(arg20);
      return new LastArgForwarder(next);
    }
  }
  /// <summary>
  /// Wraps a curried three-double printer, so that applying it one argument at a time passes each
  /// value through MiddleArgForwarder and LastArgForwarder to the printer; Translate uses it for
  /// the angle line.
  /// </summary>
  [Serializable]
  internal class FirstArgForwarder : FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>> clo1;
    internal FirstArgForwarder(FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>> clo1)
    {
      this.clo1 = clo1;
    }
    public override FSharpFunc<double, FSharpFunc<double, Unit>> Invoke(double arg10)
    {
      FSharpFunc<double, FSharpFunc<double, Unit>> next = this.clo1.Invoke(arg10);
      return new MiddleArgForwarder(next);
    }
  }
  /// <summary>
  /// Last link of the chain for Translate's position line, mirroring LastArgForwarder.
  /// </summary>
  [Serializable]
  internal class LastArgForwarderAlt : FSharpFunc<double, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<double, Unit> clo3;
    internal LastArgForwarderAlt(FSharpFunc<double, Unit> clo3)
    {
      this.clo3 = clo3;
    }
    public override Unit Invoke(double arg30)
    {
      return this.clo3.Invoke(arg30);
    }
  }
  /// <summary>
  /// Applies the second position value and wraps the rest in LastArgForwarderAlt.
  /// </summary>
  [Serializable]
  internal class MiddleArgForwarderAlt : FSharpFunc<double, FSharpFunc<double, Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<double, FSharpFunc<double, Unit>> clo2;
    internal MiddleArgForwarderAlt(FSharpFunc<double, FSharpFunc<double, Unit>> clo2)
    {
      this.clo2 = clo2;
    }
    public override FSharpFunc<double, Unit> Invoke(double arg20)
    {
      FSharpFunc<double, Unit> next = this.clo2.Invoke(arg20);
      return new LastArgForwarderAlt(next);
    }
  }
  /// <summary>
  /// Same chain as FirstArgForwarder, used for Translate's position line.
  /// </summary>
  [Serializable]
  internal class FirstArgForwarderAlt : FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>> clo1;
    internal FirstArgForwarderAlt(FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>> clo1)
    {
      this.clo1 = clo1;
    }
    public override FSharpFunc<double, FSharpFunc<double, Unit>> Invoke(double arg10)
    {
      FSharpFunc<double, FSharpFunc<double, Unit>> next = this.clo1.Invoke(arg10);
      return new MiddleArgForwarderAlt(next);
    }
  }
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class HLight
  {
    /// <summary>
    /// lightIndex is fixed at construction; the arrays are held by reference and handed to GL as
    /// they stand whenever Light runs.
    /// </summary>
    internal LightName lightIndex;
    internal float[] locationValues;
    internal float[] ambientValues;
    internal float[] diffuseValues;
    internal float[] specularValues;
    internal bool spotEnabled;
    internal float[] spotDirectionValues;
    internal float spotCutoffValue;
    internal bool lightOn;
    /// <summary>
    /// Starts with the values GL itself gives a light: only light0 has a white diffuse and
    /// specular colour, every light points down -Z from (0, 0, 1) and starts switched off.
    /// </summary>
    public HLight(LightName index)
    {
      bool first = index == LightName.Light0;
      this.lightIndex = index;
      // A w of 0 makes a directional light along (0, 0, 1); a w of 1 would place a point light at
      // that position.
      this.locationValues = new float[] { 0f, 0f, 1f, 0f };
      this.ambientValues = new float[] { 0f, 0f, 0f, 1f };
      this.diffuseValues = first ? new float[] { 1f, 1f, 1f, 1f } : new float[] { 0f, 0f, 0f, 1f };
      this.specularValues = first ? new float[] { 1f, 1f, 1f, 1f } : new float[] { 0f, 0f, 0f, 1f };
      this.spotEnabled = false;
      this.spotDirectionValues = new float[] { 0f, 0f, -1f };
      // A cutoff of 180 is GL's setting for no spot cone.
      this.spotCutoffValue = 180f;
      this.lightOn = false;
    }
    public LightName Index
    {
      get
      {
        return this.lightIndex;
      }
    }
    public float[] Location
    {
      get
      {
        return this.locationValues;
      }
      set
      {
        this.locationValues = value;
      }
    }
    public float[] Ambient
    {
      get
      {
        return this.ambientValues;
      }
      set
      {
        this.ambientValues = value;
      }
    }
    public float[] Diffuse
    {
      get
      {
        return this.diffuseValues;
      }
      set
      {
        this.diffuseValues = value;
      }
    }
    public float[] Specular
    {
      get
      {
        return this.specularValues;
      }
      set
      {
        this.specularValues = value;
      }
    }
    public bool IsSpot
    {
      get
      {
        return this.spotEnabled;
      }
      set
      {
        this.spotEnabled = value;
      }
    }
    public float[] SpotDirection
    {
      get
      {
        return this.spotDirectionValues;
      }
      set
      {
        this.spotDirectionValues = value;
      }
    }
    public float SpotCutoff
    {
      get
      {
        return this.spotCutoffValue;
      }
      set
      {
        this.spotCutoffValue = value;
      }
    }
    public bool IsOpen
    {
      get
      {
        return this.lightOn;
      }
      set
      {
        this.lightOn = value;
      }
    }
    /// <summary>
    /// Pushes state to GL on each call. GL transforms the position by the modelview matrix current
    /// at the call, so the point in the frame where this runs decides where the light sits.
    /// </summary>
    public void Light()
    {
      // The cast relies on GL using the same constant for a light in glEnable as in glLight,
      // Light0 through Light7.
      EnableCap capability = (EnableCap)this.lightIndex;
      if (this.lightOn)
      {
        GL.Enable(capability);
        GL.Light(this.lightIndex, LightParameter.Ambient, this.ambientValues);
        GL.Light(this.lightIndex, LightParameter.Diffuse, this.diffuseValues);
        GL.Light(this.lightIndex, LightParameter.Position, this.locationValues);
        GL.Light(this.lightIndex, LightParameter.Specular, this.specularValues);
        // While IsSpot is false, direction and cutoff are not sent, so GL keeps whatever it last
        // received for this light.
        if (this.spotEnabled)
        {
          GL.Light(this.lightIndex, LightParameter.SpotDirection, this.spotDirectionValues);
          GL.Light(this.lightIndex, LightParameter.SpotCutoff, this.spotCutoffValue);
        }
        return;
      }
      // A switched-off light is only disabled; its parameters stay as last sent.
      GL.Disable(capability);
    }
    /// <summary>
    /// Builds a light for another index with this light's settings. The four colour and position
    /// arrays and the spot direction are shared, not cloned, so editing an element through one
    /// light changes both. Assigning a new array through a setter affects only that light.
    /// </summary>
    public Shape.HLight Copy(LightName index)
    {
      Shape.HLight copy = new Shape.HLight(index);
      copy.locationValues = this.locationValues;
      copy.ambientValues = this.ambientValues;
      copy.diffuseValues = this.diffuseValues;
      copy.specularValues = this.specularValues;
      copy.spotEnabled = this.spotEnabled;
      copy.lightOn = this.lightOn;
      copy.spotDirectionValues = this.spotDirectionValues;
      copy.spotCutoffValue = this.spotCutoffValue;
      return copy;
    }
  }
}
}
