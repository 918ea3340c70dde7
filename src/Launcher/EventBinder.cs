/*
 * Connects the events of an OpenTK GLControl, and the application-wide Idle event, to handler
 * methods on sample.loopForm by way of F# function objects. Each event has three kinds of piece.
 * The first attaches or detaches a delegate on the event source. The second builds a .NET delegate
 * from a curried F# callback taking sender and then event args. The third forwards the event args
 * to one loopForm method. The F# unit value is represented as null, so every Invoke that returns
 * Unit returns null. Main starts the message loop, which is what raises all these events.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using OpenTK;

namespace Launcher
{
  internal static class EventBinder
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int Counter;

    /// <summary>
    /// Windows Forms controls require a single-threaded apartment, so this attribute must stay on
    /// the entry point. Application.Run shows the form and blocks until it closes.
    /// </summary>
    [STAThread]
    public static void Main()
    {
      Application.Run(new sample.loopForm());
    }

    /// <summary>
    /// Attaches the given delegate to the captured control's Resize event. The control is fixed
    /// when the object is built, and the delegate arrives later as the argument.
    /// </summary>
    [Serializable]
    internal class AddResizeHandler : FSharpFunc<EventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GLControl eventTarget;

      internal AddResizeHandler(GLControl eventTarget) => this.eventTarget = eventTarget;

      /// <summary>
      /// The same delegate instance can be attached more than once, and it then runs once per
      /// attachment.
      /// </summary>
      public override Unit Invoke(EventHandler eventDelegate)
      {
        this.eventTarget.Resize += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Detaches a delegate from Resize. The delegate must be equal to the one attached, meaning the
    /// same target object and method, or nothing is removed.
    /// </summary>
    [Serializable]
    internal class RemoveResizeHandler : FSharpFunc<EventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GLControl eventTarget;

      internal RemoveResizeHandler(GLControl eventTarget) => this.eventTarget = eventTarget;

      /// <summary>
      /// Removing a delegate that was never attached does nothing and does not throw.
      /// </summary>
      public override Unit Invoke(EventHandler eventDelegate)
      {
        this.eventTarget.Resize -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Holds a curried sender-then-args callback and exposes it with the (object, EventArgs)
    /// signature that an EventHandler delegate needs.
    /// </summary>
    [Serializable]
    internal sealed class EventArgsCallbackAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public EventArgsCallbackAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;

      /// <summary>
      /// InvokeFast applies both arguments in one call. This avoids building the intermediate
      /// function that applying sender alone would produce.
      /// </summary>
      internal void Invoke(object sender, EventArgs e) => FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }

    /// <summary>
    /// Turns a curried callback into an EventHandler suitable for AddResizeHandler and
    /// RemoveResizeHandler.
    /// </summary>
    [Serializable]
    internal class ResizeHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
    {
      internal ResizeHandlerFactory()
      {
      }

      /// <summary>
      /// Each call wraps the callback in a new adapter, so two calls with the same callback give
      /// delegates that are not equal. To detach later, keep the delegate this returns and pass
      /// that same instance to the remover.
      /// </summary>
      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => new EventHandler(new EventArgsCallbackAdapter(callback).Invoke);
    }

    /// <summary>
    /// Forwards Resize event args to the owner's resize method. The sender is not passed on,
    /// because the owner already knows its control.
    /// </summary>
    [Serializable]
    internal class ResizeInvoker : FSharpFunc<EventArgs, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public sample.loopForm Owner;

      internal ResizeInvoker(sample.loopForm owner) => this.Owner = owner;

      /// <summary>
      /// Exceptions thrown by resize propagate into the event raise on the UI thread.
      /// </summary>
      public override Unit Invoke(EventArgs e)
      {
        this.Owner.resize(e);
        return null;
      }
    }

    /// <summary>
    /// Paint counterpart of AddResizeHandler: it attaches a PaintEventHandler to the captured
    /// control's Paint event. RemovePaintHandler, the adapter, the factory and PaintInvoker that
    /// follow keep the same add, remove, wrap and forward pattern as the Resize pieces.
    /// </summary>
    [Serializable]
    internal class AddPaintHandler : FSharpFunc<PaintEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GLControl eventTarget;

      internal AddPaintHandler(GLControl eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(PaintEventHandler eventDelegate)
      {
        this.eventTarget.Paint += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal class RemovePaintHandler : FSharpFunc<PaintEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GLControl eventTarget;

      internal RemovePaintHandler(GLControl eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(PaintEventHandler eventDelegate)
      {
        this.eventTarget.Paint -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a curried callback to (object, PaintEventArgs). The args carry the Graphics object
    /// and clip rectangle for the current paint pass.
    /// </summary>
    [Serializable]
    internal sealed class PaintEventArgsCallbackAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback;

      public PaintEventArgsCallbackAdapter(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback) => this.callback = callback;

      internal void Invoke(object sender, PaintEventArgs e) => FSharpFunc<object, PaintEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }

    [Serializable]
    internal class PaintHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>>, PaintEventHandler>
    {
      internal PaintHandlerFactory()
      {
      }

      public override PaintEventHandler Invoke(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback) => new PaintEventHandler(new PaintEventArgsCallbackAdapter(callback).Invoke);
    }

    [Serializable]
    internal class PaintInvoker : FSharpFunc<PaintEventArgs, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public sample.loopForm Owner;

      internal PaintInvoker(sample.loopForm owner) => this.Owner = owner;

      public override Unit Invoke(PaintEventArgs e)
      {
        this.Owner.paint(e);
        return null;
      }
    }

    /// <summary>
    /// Keyboard counterpart: it attaches to and detaches from the control's KeyDown event. KeyDown
    /// fires only while the control has input focus.
    /// </summary>
    [Serializable]
    internal class AddKeyDownHandler : FSharpFunc<KeyEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GLControl eventTarget;

      internal AddKeyDownHandler(GLControl eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(KeyEventHandler eventDelegate)
      {
        this.eventTarget.KeyDown += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal class RemoveKeyDownHandler : FSharpFunc<KeyEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GLControl eventTarget;

      internal RemoveKeyDownHandler(GLControl eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(KeyEventHandler eventDelegate)
      {
        this.eventTarget.KeyDown -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a curried callback to (object, KeyEventArgs), so the callback can read the key code
    /// and modifier state and set Handled.
    /// </summary>
    [Serializable]
    internal sealed class KeyEventArgsCallbackAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>> callback;

      public KeyEventArgsCallbackAdapter(FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>> callback) => this.callback = callback;

      internal void Invoke(object sender, KeyEventArgs e) => FSharpFunc<object, KeyEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }

    [Serializable]
    internal class KeyHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>>, KeyEventHandler>
    {
      internal KeyHandlerFactory()
      {
      }

      public override KeyEventHandler Invoke(FSharpFunc<object, FSharpFunc<KeyEventArgs, Unit>> callback) => new KeyEventHandler(new KeyEventArgsCallbackAdapter(callback).Invoke);
    }

    [Serializable]
    internal class KeyDownInvoker : FSharpFunc<KeyEventArgs, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public sample.loopForm Owner;

      internal KeyDownInvoker(sample.loopForm owner) => this.Owner = owner;

      public override Unit Invoke(KeyEventArgs e)
      {
        this.Owner.keyDown(e);
        return null;
      }
    }

    /// <summary>
    /// Mouse-move counterpart: it attaches to the control's MouseMove event, which can fire many
    /// times a second while the pointer moves. MouseMoveInvoker passes the args, with position and
    /// buttons, to loopForm.mouseMove.
    /// </summary>
    [Serializable]
    internal class AddMouseMoveHandler : FSharpFunc<MouseEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GLControl eventTarget;

      internal AddMouseMoveHandler(GLControl eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(MouseEventHandler eventDelegate)
      {
        this.eventTarget.MouseMove += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal class RemoveMouseMoveHandler : FSharpFunc<MouseEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GLControl eventTarget;

      internal RemoveMouseMoveHandler(GLControl eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(MouseEventHandler eventDelegate)
      {
        this.eventTarget.MouseMove -= eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class MouseEventArgsCallbackAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback;

      public MouseEventArgsCallbackAdapter(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback) => this.callback = callback;

      internal void Invoke(object sender, MouseEventArgs e) => FSharpFunc<object, MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }

    [Serializable]
    internal class MouseHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>>, MouseEventHandler>
    {
      internal MouseHandlerFactory()
      {
      }

      public override MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback) => new MouseEventHandler(new MouseEventArgsCallbackAdapter(callback).Invoke);
    }

    [Serializable]
    internal class MouseMoveInvoker : FSharpFunc<MouseEventArgs, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public sample.loopForm Owner;

      internal MouseMoveInvoker(sample.loopForm owner) => this.Owner = owner;

      public override Unit Invoke(MouseEventArgs e)
      {
        this.Owner.mouseMove(e);
        return null;
      }
    }

    /// <summary>
    /// Unlike the control handlers, this captures no control, because Application.Idle is a static
    /// event of the application.
    /// </summary>
    [Serializable]
    internal class AddIdleHandler : FSharpFunc<EventHandler, Unit>
    {
      internal AddIdleHandler()
      {
      }

      /// <summary>
      /// A static event keeps a reference to every attached delegate and to the adapter behind it.
      /// The handler therefore stays reachable, and keeps firing, until RemoveIdleHandler detaches
      /// the same instance.
      /// </summary>
      public override Unit Invoke(EventHandler eventDelegate)
      {
        Application.Idle += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal class RemoveIdleHandler : FSharpFunc<EventHandler, Unit>
    {
      internal RemoveIdleHandler()
      {
      }

      public override Unit Invoke(EventHandler eventDelegate)
      {
        Application.Idle -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Same wrapping as EventArgsCallbackAdapter, kept as a separate type for the Idle path.
    /// EventHandlerFactory uses it to build the delegate passed to the Idle add and remove
    /// functions.
    /// </summary>
    [Serializable]
    internal sealed class EventArgsHandlerAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public EventArgsHandlerAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;

      internal void Invoke(object sender, EventArgs e) => FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }

    [Serializable]
    internal class EventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
    {
      internal EventHandlerFactory()
      {
      }

      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => new EventHandler(new EventArgsHandlerAdapter(callback).Invoke);
    }

    /// <summary>
    /// Forwards each Idle notification to loopForm.idle. Idle is raised when the message queue has
    /// just been emptied, so any per-frame work done there runs between batches of window messages.
    /// </summary>
    [Serializable]
    internal class IdleInvoker : FSharpFunc<EventArgs, Unit>
    {
      public sample.loopForm Owner;

      internal IdleInvoker(sample.loopForm owner) => this.Owner = owner;

      public override Unit Invoke(EventArgs e)
      {
        this.Owner.idle(e);
        return null;
      }
    }

    /// <summary>
    /// A function that ignores its unit argument and returns unit, usable wherever an F#
    /// unit-to-unit function is required and no work is needed.
    /// </summary>
    [Serializable]
    internal class UnitCallback : FSharpFunc<Unit, Unit>
    {
      internal UnitCallback()
      {
      }

      public override Unit Invoke(Unit _arg1) => null;
    }
  }
}
