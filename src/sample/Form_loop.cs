/*
 * Shows a textured walk-through of a flat's floor plan in an OpenGL control hosted in a Windows
 * Forms window. The constructor builds the cube pieces and the texture paths. OnLoad sets GL
 * state, uploads the textures through TexTure.Load and places the lights once the control's
 * context exists, and resize sets the projection. Each frame is drawn by the Render getter, which
 * paint reads once and idle reads over and over: it rebuilds the view from the camera, then draws
 * the optional third-person figure, floors, walls, rails and ceilings. Each piece goes through a
 * DrawCube overload that wraps its translation in a push and pop. The key and mouse handlers
 * change only the camera and the stored mouse position, so their effect shows on the next frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Launcher;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace sample
{
	/// <summary>
	/// Uploads image files to OpenGL 2D textures and returns their names; each call needs a current
	/// GL context, and each load binds the new texture and leaves it bound.
	/// </summary>
	public class TexTure
	{
		/// <summary>
		/// Generates one texture name, binds it and uploads the file's pixels as level 0 only. A
		/// missing or unreadable file makes the Bitmap constructor throw, and the exception leaves
		/// Load.
		/// </summary>
		public static int Load(string path)
		{
			int res = 0;
			GL.GenTextures(1, out res);
			var bitmap = new Bitmap(path);
			GL.BindTexture(TextureTarget.Texture2D, res);
			// Locking as 32bpp ARGB converts any source format to four bytes per pixel, laid out
			// in memory as B, G, R, A on little-endian machines, which is why the upload below
			// says Bgra; four-byte pixels also keep every row within GL's default 4-byte unpack
			// alignment.
			var bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bits.Width, bits.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bits.Scan0);
			// TexImage2D has copied the pixels by the time it returns, so the bitmap can be
			// released right away.
			bitmap.UnlockBits(bits);
			bitmap.Dispose();
			// No mipmaps are built, so the minification filter must move off GL's mipmapping
			// default or the texture is incomplete and samples as untextured; these parameters
			// apply to the texture bound above.
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
			return res;
		}
		/// <summary>
		/// Same steps for each path in order, so result[i] is the texture for path[i]; an empty
		/// array gives an empty result with no GL calls, and the texture for the last path stays
		/// bound afterwards.
		/// </summary>
		public static int[] Load(string[] path)
		{
			// F# helper making an array of path.Length zeros; GenTextures below overwrites each
			// slot.
			int[] array = ArrayModule.Create<int>(path.Length, 0);
			for (int i = 0; i < path.Length; i++)
			{
				GL.GenTextures(1, out array[i]);
				var bitmap = new Bitmap(path[i]);
				GL.BindTexture(TextureTarget.Texture2D, array[i]);
				var bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bits.Width, bits.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bits.Scan0);
				bitmap.UnlockBits(bits);
				bitmap.Dispose();
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
			}
			return array;
		}
	}
	/// <summary>
	/// Window that owns the GL control, the camera, the lights and every piece of the plan; its
	/// public handler methods are the targets of the bindings made in the constructor and OnLoad.
	/// </summary>
	public class loopForm : Form
	{
		/// <summary>
		/// Shared state: the input handlers move and turn it, and Render reads Eye, Target, People,
		/// xangle and thirdPerson from it each frame.
		/// </summary>
		internal Shape.Camera camera;
		internal float rotateStep;
		internal double moveStep;
		internal GLControl glControl;
		internal Shape.HLight light0;
		internal Shape.HLight light1;
		internal Shape.HLight light2;
		internal Shape.HLight light3;
		internal Shape.HLight light4;
		internal Shape.HLight light5;
		internal Shape.Cube cubeEnter;
		internal Shape.Cube cubeParlor;
		internal Shape.Cube cubeBalcony1;
		internal Shape.Cube cubeBalcony2;
		internal Shape.Cube cubeBalcony3;
		internal Shape.Cube cubeKitchen;
		internal Shape.Cube cubeBathroom;
		internal Shape.Cube cubeGallery;
		internal Shape.Cube cubeMasterBedroom;
		internal Shape.Cube cubeSecondbedroom;
		internal Shape.Cube cubeWall1;
		internal Shape.Cube cubeWall2;
		internal Shape.Cube cubeWall3;
		internal Shape.Cube cubeWall4;
		internal Shape.Cube cubeWall5;
		internal Shape.Cube cubeWall6;
		internal Shape.Cube cubeBathroom1;
		internal Shape.Cube cubeBathroom2;
		internal Shape.Cube cubeFence1;
		internal Shape.Cube cubeFence2;
		internal Shape.Cube cubeFence3;
		internal Shape.Cube cubeFence4;
		internal Shape.Cube cubeWall7;
		internal Shape.Cube cubeWall8;
		internal Shape.Cube cubePillar;
		internal Shape.Cube cubePillar2;
		internal Shape.Sphere sphereHead;
		internal Shape.Cube cubePeople;
		internal Shape.Cube cubePeople1;
		/// <summary>
		/// Last mouse position seen; Vector2.Zero counts as no position yet, so mouseMove stores a
		/// first point instead of turning.
		/// </summary>
		internal Vector2 oldMouseLocation;
		internal int texture;
		/// <summary>
		/// Seven file paths built in the constructor and read once by OnLoad.
		/// </summary>
		internal string[] path;
		/// <summary>
		/// Texture names from OnLoad in path order; Render indexes them, so they must be loaded
		/// before the first frame.
		/// </summary>
		internal int[] texs;

		/// <summary>
		/// Gives the form its GL control, binds the control's events to this form's handlers and
		/// builds the camera, light0 and every piece of the plan.
		/// </summary>
		public loopForm()
		{
			// Created first because each event binding below needs this control instance.
			this.glControl = new GLControl();
			// GLControl holds back a resize until its context exists and raises it then, so binding
			// Resize before the control is docked puts the projection in force before the first
			// frame.
			CommonExtensions.AddToObservable<EventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new EventBinder.AddResizeHandler(this.glControl), new EventBinder.RemoveResizeHandler(this.glControl), new EventBinder.ResizeHandlerFactory()), new EventBinder.ResizeInvoker(this));
			// Key and mouse events come from the GL control, not the form, so keys reach keyDown
			// only while the control has focus.
			CommonExtensions.AddToObservable<PaintEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<PaintEventHandler, PaintEventArgs>(new EventBinder.AddPaintHandler(this.glControl), new EventBinder.RemovePaintHandler(this.glControl), new EventBinder.PaintHandlerFactory()), new EventBinder.PaintInvoker(this));
			CommonExtensions.AddToObservable<KeyEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<KeyEventHandler, KeyEventArgs>(new EventBinder.AddKeyDownHandler(this.glControl), new EventBinder.RemoveKeyDownHandler(this.glControl), new EventBinder.KeyHandlerFactory()), new EventBinder.KeyDownInvoker(this));
			CommonExtensions.AddToObservable<MouseEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<MouseEventHandler, MouseEventArgs>(new EventBinder.AddMouseMoveHandler(this.glControl), new EventBinder.RemoveMouseMoveHandler(this.glControl), new EventBinder.MouseHandlerFactory()), new EventBinder.MouseMoveInvoker(this));
			// Fill keeps the control's client size equal to the form's, so resizing the window
			// raises the control's Resize and resets the viewport.
			this.glControl.Dock = DockStyle.Fill;
			this.Controls.Add(this.glControl);
			this.camera = new Shape.Camera();
			// One drag pixel turns the camera by rotateStep * 0.1 radians; one key press moves it by
			// moveStep units.
			this.rotateStep = 0.1f;
			this.moveStep = 0.1;
			this.light0 = new Shape.HLight(LightName.Light0);
			// Rooms are flat: Render draws face 1 as the floor at y 0 and face 3 as the ceiling
			// at y 3. Each reaches to where its neighbour starts.
			this.cubeEnter = new Shape.Cube(1.5f, 0f, 1.8f);
			this.cubeParlor = new Shape.Cube(3.9f, 0f, 6.3f);
			this.cubeBalcony1 = new Shape.Cube(2.3f, 0f, 1.9f);
			this.cubeBalcony2 = new Shape.Cube(1.6f, 0f, 2.1f);
			this.cubeBalcony3 = new Shape.Cube(3.6f, 0f, 1f);
			this.cubeKitchen = new Shape.Cube(4.5f, 0f, 1.8f);
			this.cubeBathroom = new Shape.Cube(2.1f, 0f, 2.1f);
			this.cubeGallery = new Shape.Cube(2.1f, 0f, 1.2f);
			this.cubeMasterBedroom = new Shape.Cube(3.6f, 0f, 3.9f);
			this.cubeSecondbedroom = new Shape.Cube(3f, 0f, 3.3f);
			// Walls are 3 high and 0.1 thick, running along X or Z from their low corner.
			this.cubeWall1 = new Shape.Cube(0.1f, 3f, 8.1f);
			this.cubeWall2 = new Shape.Cube(4.5f, 3f, 0.1f);
			this.cubeWall3 = new Shape.Cube(0.1f, 3f, 1.8f);
			this.cubeWall4 = new Shape.Cube(0.1f, 3f, 1.8f);
			this.cubeWall5 = new Shape.Cube(3f, 3f, 0.1f);
			this.cubeWall6 = new Shape.Cube(0.1f, 3f, 3.9f);
			this.cubeWall7 = new Shape.Cube(1.6f, 3f, 0.1f);
			this.cubeWall8 = new Shape.Cube(2f, 3f, 0.1f);
			this.cubeBathroom1 = new Shape.Cube(2.1f, 3f, 0.1f);
			this.cubeBathroom2 = new Shape.Cube(0.1f, 3f, 2.1f);
			// Fences are rails along the balconies' edges, drawn at y 1.
			this.cubeFence1 = new Shape.Cube(0.1f, 0.1f, 1.9f);
			this.cubeFence2 = new Shape.Cube(2.3f, 0.1f, 0.1f);
			this.cubeFence3 = new Shape.Cube(0.1f, 0.1f, 2.1f);
			this.cubeFence4 = new Shape.Cube(1.6f, 0.1f, 0.1f);
			this.cubePillar = new Shape.Cube(0.1f, 3f, 0.1f);
			this.cubePillar2 = new Shape.Cube(0.1f, 1.1f, 0.1f);
			// The third-person figure: a body, a leg below it and a head on top.
			this.cubePeople = new Shape.Cube(0.2f, 0.1f, 0.1f);
			this.cubePeople1 = new Shape.Cube(0.1f, 0.1f, 0.1f);
			this.sphereHead = new Shape.Sphere(0.05f, 2);
			// Render reads texs[0] to texs[6]; the images ship in the program's own folder.
			string folder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "textures");
			this.path = new string[7];
			for (int i = 0; i < this.path.Length; i++)
			{
				// Gives tex0.png to tex6.png, so texs[i] is the image tex{i}.png.
				this.path[i] = System.IO.Path.Combine(folder, "tex" + i + ".png");
			}
		}

		/// <summary>
		/// Runs once the form's handles exist, so the GL control's context is available for the
		/// state, texture and light calls made here.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Hooks the application idle event so idle can keep rendering continuously rather
			// than only on paint.
			CommonExtensions.AddToObservable<EventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new EventBinder.AddIdleHandler(), new EventBinder.RemoveIdleHandler(), new EventBinder.EventHandlerFactory()), new EventBinder.IdleInvoker(this));
			GL.ClearColor(Color.MidnightBlue);
			// Texture and depth state are set once and not turned off anywhere in this class, so
			// every piece is textured and hidden surfaces are removed whatever the draw order.
			GL.Enable(EnableCap.Texture2D);
			GL.Enable(EnableCap.DepthTest);
			// Vertex and texture-coordinate client arrays stay enabled for the whole run.
			GL.EnableClientState(ArrayCap.VertexArray);
			GL.EnableClientState(ArrayCap.TextureCoordArray);
			GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
			// Uploading needs the current context, so the loading happens here rather than in the
			// constructor.
			this.texs = TexTure.Load(this.path);
			// Moves the camera once by (0.4, 1.7, 0) before any frame is drawn.
			this.camera.Translate(0.4, 1.7, 0.0);
			GL.PolygonMode(MaterialFace.Front, PolygonMode.Fill);
			GL.Enable(EnableCap.Lighting);
			// A global ambient of 0.3 grey lights every face a little, even where no light
			// reaches.
			GL.LightModel(LightModelParameter.LightModelAmbient, new float[]
			{
				0.3f,
				0.3f,
				0.3f,
				1f
			});
			// Separate specular colour: highlights are added after texturing instead of being tinted
			// by the texture.
			GL.LightModel(LightModelParameter.LightModelColorControl, (int)LightModelColorControl.SeparateSpecularColor);
			// A w of 0 makes light0 directional, shining from the (20, 20, 20) direction rather
			// than from a point.
			this.light0.Location = new float[] { 20f, 20f, 20f, 0f };
			this.light0.Ambient = new float[] { 0.5f, 0.5f, 0.5f, 0.5f };
			this.light0.IsOpen = true;
			this.light0.Light();
			this.light1 = this.light0.Copy(LightName.Light1);
			// A w of 1 makes this a point light at (0.5, 3, 0.5), level with the ceiling; each
			// copy gets its own fields assigned before Light() is called on it.
			this.light1.Location = new float[] { 0.5f, 3f, 0.5f, 1f };
			this.light1.Ambient = new float[] { 0.5f, 0.5f, 0.5f, 0.5f };
			this.light1.Light();
			this.light2 = this.light0.Copy(LightName.Light2);
			this.light2.Location = new float[] { 0.5f, 3f, 0.5f, 1f };
			this.light2.Ambient = new float[] { 0.5f, 0.5f, 0.5f, 0.5f };
			this.light2.Light();
			this.light3 = this.light0.Copy(LightName.Light3);
			this.light3.Location = new float[] { 0.5f, 3f, 0.5f, 1f };
			this.light3.Ambient = new float[] { 0.5f, 0.5f, 0.5f, 0.5f };
			this.light3.Light();
		}
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
		}
		/// <summary>
		/// Matches the viewport to the control and sets a 90-degree vertical field of view with
		/// depth from 0.1 to 30; for an 800 by 600 control the aspect is 800 / 600 = 1.33. The
		/// matrix mode is left at Projection, and Render switches to Modelview before it draws, so
		/// drawing leaves the projection untouched.
		/// </summary>
		public void resize(EventArgs e)
		{
			GL.Viewport(0, 0, this.glControl.ClientSize.Width, this.glControl.ClientSize.Height);
			var perspective = Matrix4.CreatePerspectiveFieldOfView(MathHelper.PiOver2, (float)this.glControl.ClientSize.Width / (float)this.glControl.ClientSize.Height, 0.1f, 30f);
			GL.MatrixMode(MatrixMode.Projection);
			GL.LoadMatrix(ref perspective);
		}
		/// <summary>
		/// Reading Render is what draws and swaps the frame; the callback it returns is then
		/// invoked with null, which stands for F# unit.
		/// </summary>
		public void paint(PaintEventArgs e)
		{
			this.Render.Invoke(null);
		}
		/// <summary>
		/// Draws frames back to back while no window message is waiting, and returns as soon as one
		/// arrives so input gets handled; the next idle event starts the loop again.
		/// </summary>
		public void idle(EventArgs e)
		{
			while (this.glControl.IsIdle)
			{
				this.Render.Invoke(null);
			}
		}
		public void mouseMove(MouseEventArgs e)
		{
			// Only a right-button drag turns the camera; any other move just records the position
			// at the end.
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				if (!(this.oldMouseLocation != OpenTK.Vector2.Zero))
				{
					this.oldMouseLocation = new OpenTK.Vector2(e.X, e.Y);
				}
				else
				{
					// Rotation scales the pixel delta by rotateStep and 0.1; for example, a 20-pixel
					// move with rotateStep 1 turns the camera by 2 units.
					float dx = (e.X - this.oldMouseLocation.X) * this.rotateStep * 0.1f;
					// Screen y grows downward, so the negated factor makes an upward drag give a
					// positive value.
					float y = (e.Y - this.oldMouseLocation.Y) * this.rotateStep * -0.1f;
					this.camera.Rotate(dx, y);
				}
			}
			// Stored on every move, so the next delta is measured from this event; with rotateStep
			// 0.1, a 20-pixel drag to the right gives dx = 20 * 0.1 * 0.1 = 0.2.
			this.oldMouseLocation = new OpenTK.Vector2(e.X, e.Y);
		}
		public void keyDown(KeyEventArgs e)
		{
			// Each case acts once per key-down and returns, and other keys do nothing. Space and
			// Shift+Space pass plus and minus moveStep on y to Translate, D and E pass it on -z
			// and +z, and F and S pass it on -x and +x.
			switch (e.KeyCode)
			{
			case System.Windows.Forms.Keys.Space:
				if (e.Shift)
				{
					this.camera.Translate(0.0, -1.0 * this.moveStep, 0.0);
					return;
				}
				this.camera.Translate(0.0, 1.0 * this.moveStep, 0.0);
				return;
			case System.Windows.Forms.Keys.D:
				this.camera.Translate(0.0, 0.0, -1.0 * this.moveStep);
				return;
			case System.Windows.Forms.Keys.E:
				this.camera.Translate(0.0, 0.0, 1.0 * this.moveStep);
				return;
			case System.Windows.Forms.Keys.F:
				this.camera.Translate(-1.0 * this.moveStep, 0.0, 0.0);
				return;
			case System.Windows.Forms.Keys.S:
				this.camera.Translate(1.0 * this.moveStep, 0.0, 0.0);
				return;
			case System.Windows.Forms.Keys.V:
				// One press turns the view round by half a circle and switches between first and
				// third person together.
				this.camera.xangle += Math.PI;
				this.camera.thirdPerson = !this.camera.thirdPerson;
				return;
			case System.Windows.Forms.Keys.Add:
				// Add and Subtract are the numeric keypad keys; the value is read from the length
				// field and written through the Length property, moving it by 0.1 per press.
				this.camera.Length = this.camera.length + 0.1;
				return;
			case System.Windows.Forms.Keys.Subtract:
				this.camera.Length = this.camera.length - 0.1;
				return;
			default:
				return;
			}
		}
		/// <summary>
		/// IndexerName renames the indexer for other .NET languages, which would otherwise see it
		/// as Item.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("UIValue")]
		public float this[TextBox text]
		{
			get
			{
				float value = 0f;
				// If the text is not a number in the current culture, TryParse sets value to 0 and
				// the getter returns 0.
				float.TryParse(text.Text, out value);
				return value;
			}
			set
			{
				// Formatted in the current culture, the same one the getter parses with, so a
				// value set here reads back.
				text.Text = value.ToString();
			}
		}
		/// <summary>
		/// A property getter that draws a whole frame each time it is read, swaps buffers and
		/// returns a callback; callers read it through Invoke.
		/// </summary>
		public FSharpFunc<Unit, Unit> Render
		{
			get
			{
				// Depth must be cleared as well as colour while depth testing is on, or the last
				// frame's depths would hide this frame's pieces.
				GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
				GL.MatrixMode(MatrixMode.Modelview);
				// The view is rebuilt from the camera each frame and loaded rather than
				// multiplied, so transforms from earlier frames never build up.
				var lookAt = Matrix4.LookAt(this.camera.Eye, this.camera.Target, Vector3.UnitY);
				GL.LoadMatrix(ref lookAt);
				if (this.camera.thirdPerson)
				{
					GL.PushMatrix();
					GL.Translate(this.camera.People);
					// Turns the figure about y with the camera: xangle is treated as radians,
					// shifted a quarter turn and converted to degrees, so an xangle of 0 gives -90
					// degrees.
					GL.Rotate((float)(-(this.camera.xangle + Math.PI / 2.0) * 180.0 / Math.PI), OpenTK.Vector3.UnitY);
					// Each tuple is (face, texture, flag); the figure and wall lists name faces 0,
					// 2, 4 and 5, leaving out faces 1 and 3, which the room cubes use for floor
					// and ceiling.
					this.DrawCube(this.cubePeople, 0f, 0f, 0f, new Tuple<int, int, bool>[]
					{
						new Tuple<int, int, bool>(0, this.texs[0], true),
						new Tuple<int, int, bool>(2, this.texs[0], true),
						new Tuple<int, int, bool>(4, this.texs[0], true),
						new Tuple<int, int, bool>(5, this.texs[6], true)
					});
					// The leg sits 0.1 along x and 0.1 below the body, both in the figure's turned
					// frame.
					this.DrawCube(this.cubePeople1, 0.1f, -0.1f, 0f, new Tuple<int, int, bool>[]
					{
						new Tuple<int, int, bool>(0, this.texs[0], true),
						new Tuple<int, int, bool>(2, this.texs[0], true),
						new Tuple<int, int, bool>(4, this.texs[0], true),
						new Tuple<int, int, bool>(5, this.texs[2], true)
					});
					// A nested push, so the head's offset of (0.1, 0.15, 0) is undone before the
					// outer pop.
					GL.PushMatrix();
					GL.Translate(0.1f, 0.15f, 0f);
					this.sphereHead.Draw();
					GL.PopMatrix();
					GL.PopMatrix();
				}
				this.DrawCube(this.cubeEnter, 0f, 0f, 0f, 1, this.texs[2], null);
				// Room offsets chain: the parlor starts at z 1.8, where the 1.8-deep entrance
				// ends, and its 6.3 depth reaches z 8.1, where balcony1 starts.
				this.DrawCube(this.cubeParlor, 0f, 0f, 1.8f, 1, this.texs[2], null);
				this.DrawCube(this.cubeBalcony1, 0f, 0f, 8.1f, 1, this.texs[3], null);
				this.DrawCube(this.cubeBalcony2, 2.3f, 0f, 10f, 1, this.texs[3], null);
				this.DrawCube(this.cubeBalcony3, 3.9f, 0f, 9f, 1, this.texs[3], null);
				this.DrawCube(this.cubeKitchen, 1.5f, 0f, 0f, 1, this.texs[5], null);
				this.DrawCube(this.cubeBathroom, 3.9f, 0f, 1.8f, 1, this.texs[5], null);
				this.DrawCube(this.cubeGallery, 3.9f, 0f, 3.9f, 1, this.texs[2], null);
				this.DrawCube(this.cubeMasterBedroom, 3.9f, 0f, 5.1f, 1, this.texs[6], null);
				// The second bedroom starts at x 6, where the kitchen ends (1.5 + 4.5), and at z
				// 1.8, the kitchen's depth.
				this.DrawCube(this.cubeSecondbedroom, 6f, 0f, 1.8f, 1, this.texs[6], null);
				this.DrawCube(this.cubeWall1, 0f, 0f, 0f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeWall2, 1.5f, 0f, 0f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[4], false),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeWall3, 1.5f, 0f, 0f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[4], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeWall4, 6f, 0f, 0f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeWall5, 6f, 0f, 1.8f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				// One cube object can be drawn in several places because it holds only a size and
				// the position comes from DrawCube's translation, which is how cubeWall6 appears
				// three times here.
				this.DrawCube(this.cubeWall6, 9f, 0f, 1.8f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeWall6, 7.5f, 0f, 5.1f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeWall6, 3.9f, 0f, 5.1f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[1], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeWall7, 3.9f, 0f, 9f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeWall8, 5.5f, 0f, 9f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeBathroom1, 3.9f, 0f, 1.8f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[5], true),
					new Tuple<int, int, bool>(2, this.texs[2], true),
					new Tuple<int, int, bool>(4, this.texs[4], true),
					new Tuple<int, int, bool>(5, this.texs[0], false)
				});
				this.DrawCube(this.cubeBathroom2, 3.9f, 0f, 1.8f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[5], false),
					new Tuple<int, int, bool>(4, this.texs[1], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeBathroom2, 6f, 0f, 1.8f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[5], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeFence1, 0f, 1f, 8.1f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeFence2, 0f, 1f, 10f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeFence3, 2.3f, 1f, 10f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubeFence4, 2.3f, 1f, 12.1f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubePillar, 2.3f, 0f, 12f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubePillar, 2.3f, 0f, 9.9f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				this.DrawCube(this.cubePillar2, 0f, 0f, 9.9f, new Tuple<int, int, bool>[]
				{
					new Tuple<int, int, bool>(0, this.texs[0], true),
					new Tuple<int, int, bool>(2, this.texs[0], true),
					new Tuple<int, int, bool>(4, this.texs[0], true),
					new Tuple<int, int, bool>(5, this.texs[0], true)
				});
				// The ceiling layer is the same room cubes raised 3 units, drawing face 3 with the
				// stretch flag set.
				GL.PushMatrix();
				GL.Translate(0f, 3f, 0f);
				this.DrawCube(this.cubeEnter, 0f, 0f, 0f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				this.DrawCube(this.cubeParlor, 0f, 0f, 1.8f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				this.DrawCube(this.cubeBalcony1, 0f, 0f, 8.1f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				this.DrawCube(this.cubeBalcony2, 2.3f, 0f, 10f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				this.DrawCube(this.cubeBalcony3, 3.9f, 0f, 9f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				this.DrawCube(this.cubeKitchen, 1.5f, 0f, 0f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				this.DrawCube(this.cubeBathroom, 3.9f, 0f, 1.8f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				this.DrawCube(this.cubeGallery, 3.9f, 0f, 3.9f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				this.DrawCube(this.cubeMasterBedroom, 3.9f, 0f, 5.1f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				this.DrawCube(this.cubeSecondbedroom, 6f, 0f, 1.8f, 3, this.texs[0], FSharpOption<bool>.Some(true));
				GL.PopMatrix();
				// Swapped only after the ceiling pass, so the window never shows a part-drawn
				// frame.
				this.glControl.SwapBuffers();
				return new EventBinder.UnitCallback();
			}
		}
		/// <summary>
		/// Draws the single face index of the cube, using texture id, at (x, y, z).
		/// </summary>
		public void DrawCube(Shape.Cube cube, float x, float y, float z, int index, int id, [OptionalArgument] FSharpOption<bool> stretch)
		{
			// A missing stretch means false.
			bool stretchFace = Operators.DefaultArg<bool>(stretch, false);
			// Push and pop keep each call's translation local; without them the parlor's z of 1.8
			// would add to balcony1's 8.1 and put balcony1 at 9.9.
			GL.PushMatrix();
			GL.Translate(x, y, z);
			cube.DrawTexTure(index, id, FSharpOption<bool>.Some(stretchFace));
			GL.PopMatrix();
		}
		/// <summary>
		/// Moves to (x, y, z) and draws the faces listed in its, each with its own texture and
		/// flag.
		/// </summary>
		public void DrawCube(Shape.Cube cube, float x, float y, float z, Tuple<int, int, bool>[] its)
		{
			GL.PushMatrix();
			GL.Translate(x, y, z);
			cube.DrawTexTure(its);
			GL.PopMatrix();
		}
		/// <summary>
		/// Plain Draw at pos, keeping the cube's current Index.
		/// </summary>
		public void DrawCube(Shape.Cube cube, Vector3 pos)
		{
			this.DrawCube(cube, pos, cube.Index);
		}
		public void DrawCube(Shape.Cube cube, float x, float y, float z)
		{
			this.DrawCube(cube, new Vector3(x, y, z), cube.Index);
		}
		/// <summary>
		/// Sets cube.Index before drawing and leaves it set, so later calls through the two
		/// overloads above draw with this index.
		/// </summary>
		public void DrawCube(Shape.Cube cube, Vector3 pos, int ind)
		{
			GL.PushMatrix();
			cube.Index = ind;
			GL.Translate(pos);
			cube.Draw();
			GL.PopMatrix();
		}
	}
}
