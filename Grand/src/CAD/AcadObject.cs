/*
 * Wraps a running AutoCAD-style application for the rest of the program by one of two routes.
 * AcadObject holds a late-bound COM object and offers get, set, call and index helpers, most of
 * which turn any failure into null or a no-op. AcadApption and AcadDocument expose application and
 * document members through those helpers. When no running COM instance of "AutoCAD.Application" is
 * found, Connect falls back to a window found by Desk.FindCAD and returns an AcadApption2.
 * AcadApption2 sends numbered window messages to that window and passes larger values through a
 * named memory-mapped block. AcadDocument2, reached from AcadApption2.ActiveDocument, supports
 * only Utility and throws for the other members it overrides.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Grand.CAD
{
    /// <summary>
    /// Every wrapper keeps its target in cadObj and reaches it only by late binding, so member
    /// names are resolved at run time and a misspelt name fails only when called.
    /// </summary>
    public class AcadObject
    {
        /// <summary>
        /// The late-bound target, internal so sibling wrappers can pass it back to the CAD side, as
        /// the ActiveLayer and ActiveTextStyle setters do. It is null in the message-based
        /// subclasses, which override members instead of using it.
        /// </summary>
        internal object cadObj;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AcadObject(object obj)
        {
            cadObj = obj;
        }

        /// <summary>
        /// Reads a property with no arguments; RuntimeHelpers.GetObjectValue boxes a copy when the
        /// result is a value type. Any exception, including a missing member or a null cadObj, is
        /// swallowed and yields null, so callers cannot tell a failure from a real null result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected object GetObjectValue(string name)
        {
            object result_object;
            try
            {
                object objectValue = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(cadObj, null, name, new object[0], null, null, null));
                result_object = objectValue;
            }
            catch
            {
                result_object = null;
            }
            return result_object;
        }

        /// <summary>
        /// Same as the overload above, but passes values as arguments, for parameterised properties
        /// or methods that return a value such as GetVariable and HandleToObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected object GetObjectValue(string name, object[] values)
        {
            object result_object;
            try
            {
                object objectValue = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(cadObj, null, name, values, null, null, null));
                result_object = objectValue;
            }
            catch
            {
                result_object = null;
            }
            return result_object;
        }

        /// <summary>
        /// Assigns one value to a named property; failures are silently ignored, so a caller gets
        /// no sign that the write did not take.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LateSet(string name, object value)
        {
            try
            {
                NewLateBinding.LateSet(cadObj, null, name, new object[] { value }, null, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Like GetObjectValue, but returns the bound result without the GetObjectValue copy;
        /// failures still give null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected object LateGet(string name)
        {
            object result_object;
            try
            {
                object obj = NewLateBinding.LateGet(cadObj, null, name, new object[0], null, null, null);
                result_object = obj;
            }
            catch
            {
                result_object = null;
            }
            return result_object;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected object LateGet(string name, object[] values)
        {
            object result_object;
            try
            {
                object obj = NewLateBinding.LateGet(cadObj, null, name, values, null, null, null);
                result_object = obj;
            }
            catch
            {
                result_object = null;
            }
            return result_object;
        }

        /// <summary>
        /// Unlike the other helpers this does not catch, so errors from the target reach the
        /// caller. The final true argument tells the binder to ignore any return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LateCall(string name, object[] values = null)
        {
            NewLateBinding.LateCall(cadObj, null, name, values, null, null, null, true);
        }

        /// <summary>
        /// Static so it can index any late-bound object, not only cadObj; the item is boxed as an
        /// int, and a failed lookup gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static object LateIndexGet(object obj, int item)
        {
            object result_object;
            try
            {
                object obj2 = NewLateBinding.LateIndexGet(obj, new object[] { item }, null);
                result_object = obj2;
            }
            catch
            {
                result_object = null;
            }
            return result_object;
        }
    }

    /// <summary>
    /// Implements IWin32Window so the application can be passed as a window owner through Handle.
    /// </summary>
    public class AcadApption : AcadObject, IWin32Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AcadApption(object obj) : base(obj)
        {
        }
        
        /// <summary>
        /// COM is tried first through Connect1. Only when that gives null is a window looked up
        /// with Desk.FindCAD and sent message 1029 with wParam 1; it is accepted only when the
        /// reply equals 1378088, otherwise null is returned. If no window is found, result stays
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AcadApption Connect()
		{
			AcadApption result = AcadApption.Connect1();
			if (result == null)
			{
				IntPtr intPtr = Desk.FindCAD();
				if (intPtr != IntPtr.Zero)
				{
					IntPtr intPtr2 = API.SendMessage(intPtr, 1029, 1, 0);
					if (intPtr2.ToInt32() != 1378088)
					{
						return null;
					}
					// The window handle becomes the static handle that every AcadApption2 message
					// is sent to.
					result = new AcadApption2(intPtr);
				}
			}
			return result;
		}

        /// <summary>
        /// Interaction.GetObject with a null path and a class name asks COM for a running instance
        /// of that class; when none is running it throws, which is caught here and turned into
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AcadApption Connect1()
        {
            object @object;
            AcadApption result_object;
            try
            {
                @object = RuntimeHelpers.GetObjectValue(Interaction.GetObject(null, "AutoCAD.Application"));
                if (@object == null)
                {
                    result_object = null;
                }
                else
                {
                    result_object = new AcadApption(@object);
                }
            }
            catch
            {
                result_object = null;
            }
            return result_object;
        }

        /// <summary>
        /// Wraps the COM ActiveDocument in a new AcadDocument on each access, or gives null when
        /// the read fails.
        /// </summary>
        public virtual AcadDocument ActiveDocument
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                object obj = GetObjectValue("ActiveDocument");
                if (obj == null)
                {
                    return null;
                }
                return new AcadDocument(obj);
            }
        }

        /// <summary>
        /// Conversions.ToInteger turns the null that LateGet returns on failure into 0, so a failed
        /// read yields AcWindowState value 0 instead of an exception. The setter writes the enum as
        /// an int.
        /// </summary>
        public virtual AcWindowState WindowState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int num = Conversions.ToInteger(LateGet("WindowState"));
                return (AcWindowState)num;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                LateSet("WindowState", (int)value);
            }
        }

        /// <summary>
        /// Reads the HWND property and wraps it; by the same null-to-0 rule, a failed read gives
        /// IntPtr.Zero.
        /// </summary>
        public IntPtr Handle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int hWnd = Conversions.ToInteger(LateGet("HWND"));
                return new IntPtr(hWnd);
            }
        }

        /// <summary>
        /// Brings the window to the front using the HWND read through COM.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ForegroundWindow()
        {
            int hWnd = Conversions.ToInteger(LateGet("HWND"));
            API.SetForegroundWindow(hWnd);
        }
    }

    /// <summary>
    /// Every member talks to the window in the static Handle through SendMessage with message 1029,
    /// and the wParam selects the operation.
    /// </summary>
    internal class AcadApption2 : AcadApption
    {
        /// <summary>
        /// Static, so it is shared by all instances: constructing another AcadApption2 redirects
        /// every existing one to the newest window. The new modifier hides the base Handle property
        /// only inside this class.
        /// </summary>
        private static new IntPtr Handle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AcadApption2(IntPtr hwnd) : base(null)
        {
            // base(null) leaves cadObj null; the overrides below never use it.
            AcadApption2.Handle = hwnd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static AcadApption2()
        {
            AcadApption2.Handle = IntPtr.Zero;
        }
        
        /// <summary>
        /// A zero reply to operation 2 gives null; any other reply gives a message-based document
        /// tied to this application.
        /// </summary>
        public override AcadDocument ActiveDocument
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int num = AcadApption2.Send(2, 0);
                if (num == 0)
                {
                    return null;
                }
                return new AcadDocument2(this);
            }
        }

        /// <summary>
        /// Operation 3 returns the state as an int that is cast to AcWindowState; operation 4 sends
        /// the new state in lParam, and its reply is ignored.
        /// </summary>
        public override AcWindowState WindowState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (AcWindowState)AcadApption2.Send(3, 0);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    AcadApption2.Send(4, (int)value);
            }
	    }

        /// <summary>
        /// Uses the stored handle, since there is no COM object from which to read HWND.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ForegroundWindow()
        {
            API.SetForegroundWindow(AcadApption2.Handle.ToInt32());
        }

        /// <summary>
        /// lParam defaults to 0. In a 64-bit process IntPtr.ToInt32 throws OverflowException if the
        /// reply does not fit in 32 bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Send(int wParam, int lParam = 0)
        {
            IntPtr value = API.SendMessage(AcadApption2.Handle, 1029, wParam, lParam);
            return value.ToInt32();
        }

        /// <summary>
        /// Despite its name it reads int, string, bool, double or Point3d values. The request is
        /// the 64-bit target handle, the property name and an int type code. Operation 7 is then
        /// sent with lParam 255, the size of the block, and a zero reply returns default(T).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static T Get_Objest_String_Property<T>(IntPtr hwnd, string name)
        {
            // The block name is fixed and shared with the two setters below, and 255 bytes must
            // hold both the request and the reply. The finally disposes the block on every path,
            // including the throw for an unsupported type.
            MappedFileStream mappedFileStream = MappedFileStream.Create("MappedFileStream_GrandApp", 255L);
            int num;
            Point3d point3d;
            T result_Object;
            try
            {
                // This hwnd names the target inside the request, but the message itself always
                // goes to the static Handle.
                mappedFileStream.WriteInt64(hwnd.ToInt64());
                mappedFileStream.WriteText(name);
                if (typeof(T) == typeof(int))
                {
                    mappedFileStream.WriteInt32(9);
                }
                else if (typeof(T) == typeof(string))
                {
                    mappedFileStream.WriteInt32(18);
                }
                else if (typeof(T) == typeof(bool))
                {
                    mappedFileStream.WriteInt32(3);
                }
                else if (typeof(T) == typeof(double))
                {
                    mappedFileStream.WriteInt32(14);
                }
                else
                {
                    // Any other T throws before anything is sent.
                    if (!(typeof(T) == typeof(Point3d)))
                    {
                        throw new Exception("AcadApption2::Get_Objest_GetPanel_Property Error!");
                    }
                    mappedFileStream.WriteInt32(141);
                }
                // Rewound so that the reads below start at the beginning of the block, over the
                // request bytes just written.
                mappedFileStream.Position = 0;
                num = AcadApption2.Send(7, 255);
                if (num == 0)
                {
                    result_Object = default(T);
                    return result_Object;
                }
                if (typeof(T) == typeof(int))
                {
                    result_Object = (T)((object)mappedFileStream.ReadInt32());
                    return result_Object;
                }
                if (typeof(T) == typeof(string))
                {
                    result_Object = (T)((object)mappedFileStream.ReadText());
                    return result_Object;
                }
                if (typeof(T) == typeof(bool))
                {
                    // A bool comes back as one byte, and any nonzero value means true.
                    result_Object = (T)((object)(mappedFileStream.ReadByte() != 0));
                    return result_Object;
                }
                if (typeof(T) == typeof(double))
                {
                    result_Object = (T)((object)mappedFileStream.ReadDouble());
                    return result_Object;
                }
                // Only X and Y are read, so Z stays as in default(Point3d).
                if (typeof(T) == typeof(Point3d))
                {
                    point3d = default(Point3d);
                    point3d.X = mappedFileStream.ReadDouble();
                    point3d.Y = mappedFileStream.ReadDouble();
                    result_Object = (T)((object)point3d);
                    return result_Object;
                }
            }
            finally
            {
                if (mappedFileStream != null)
                {
                    mappedFileStream.Dispose();
                }
            }
            result_Object = default(T);
            return result_Object;
        }

        /// <summary>
        /// Uses the same layout as the getter, with the value text in place of a type code, and
        /// sends operation 8. The reply is ignored, so failures are not reported.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Set_Objest_String_Property(IntPtr hwnd, string name, string value)
		{
			MappedFileStream mappedFileStream = MappedFileStream.Create("MappedFileStream_GrandApp", 255L);
			try
			{
				mappedFileStream.WriteInt64(hwnd.ToInt64());
				mappedFileStream.WriteText(name);
				mappedFileStream.WriteText(value);
				AcadApption2.Send(8, 255);
			}
			finally
			{
				if (mappedFileStream != null)
				{
					mappedFileStream.Dispose();
				}
			}
		}

        /// <summary>
        /// The value is written as one byte, 1 for true and 0 for false, and the request is sent as
        /// operation 9; the reply is again ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Set_Objest_Boolean_Property(IntPtr hwnd, string name, bool value)
        {
            MappedFileStream mappedFileStream = MappedFileStream.Create("MappedFileStream_GrandApp", 255L);
            try
            {
                mappedFileStream.WriteInt64(hwnd.ToInt64());
                mappedFileStream.WriteText(name);
                mappedFileStream.WriteByte((byte)((!value) ? 0 : 1));
                AcadApption2.Send(9, 255);
            }
            finally
            {
                if (mappedFileStream != null)
                {
                    mappedFileStream.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Each member builds a new wrapper around the COM result on every access rather than caching
    /// it.
    /// </summary>
    public class AcadDocument : AcadObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
	    internal AcadDocument(object obj) : base(obj)
	    {
	    }

	    /// <summary>
	    /// Passes this document to AcadUtility along with the COM utility object; null when the
	    /// read fails.
	    /// </summary>
	    public virtual AcadUtility Utility
	    {
            [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
                object @object = GetObjectValue("Utility");
			    if (@object == null)
			    {
				    return null;
			    }
                return new AcadUtility(this, @object);
		    }
	    }

	    /// <summary>
	    /// There is no null check here, so a failed read yields an AcadLayers around null rather
	    /// than null.
	    /// </summary>
	    public virtual AcadLayers Layers
	    {
            [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
                object objectValue = GetObjectValue("Layers");
                return new AcadLayers(objectValue);
		    }
	    }

	    /// <summary>
	    /// The getter wraps even a null result. The setter passes the wrapped COM object of value,
	    /// so value must be a non-null wrapper, or a NullReferenceException is thrown here.
	    /// </summary>
	    public virtual AcadLayer ActiveLayer
	    {
            [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
                object objectValue = GetObjectValue("ActiveLayer");
                return new AcadLayer(objectValue);
		    }
            [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
                LateSet("ActiveLayer", value.cadObj);
            }
        }

        /// <summary>
        /// Reads ActionMacro with the argument "PICKADD" and, if that gives an object, calls its
        /// Value member. Every error is swallowed, so this never throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void DeleteSele()
        {
            try
            {
                object obj = NewLateBinding.LateGet(cadObj, null, "ActionMacro", new object[] { "PICKADD" }, null, null, null);
                if (obj != null)
                {
                    NewLateBinding.LateCall(obj, null, "Value", new object[0], null, null, null, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a selection set named "Grand" through the document's SelectionSets. Failures in the
        /// Add call are not caught and reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual object CreateSelection()
        {
            object obj = LateGet("SelectionSets");
            var result_object = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(obj, null, "Add", new object[]
            {
            "Grand"
            }, null, null, null));
            return result_object;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
	    public virtual object GetVariable(string name)
	    {
            // Reads the variable through the document's GetVariable call, so a failed read
            // yields null rather than an error.
            return this.GetObjectValue("GetVariable", new object[] { name });
	    }

        /// <summary>
        /// Goes through LateCall, so errors propagate, unlike GetVariable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetVariable(string name, object value)
        {
            LateCall("SetVariable", new object[] { name, value });
        }
        
        /// <summary>
        /// Also goes through LateCall, so a rejected command raises an exception to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
	    public virtual void SendCommand(string value)
	    {
            LateCall("SendCommand", new object[] { value });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual AcadEntity HandleToObject(string value)
        {
            // The handle text is passed to the document's HandleToObject call.
            object @object = GetObjectValue("HandleToObject", new object[] { value });
            if (@object == null)
            {
                return null;
            }
            return new AcadEntity(@object);
        }

        /// <summary>
        /// Like Layers, this wraps even a null result.
        /// </summary>
        public virtual AcadModelSpace ModelSpace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
                return new AcadModelSpace(GetObjectValue("ModelSpace"));
            }
	    }

        public virtual AcadTextStyles TextStyles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
                return new AcadTextStyles(GetObjectValue("TextStyles"));
		    }
	    }

	    /// <summary>
	    /// Follows the same pattern as ActiveLayer, including the non-null requirement on the
	    /// setter.
	    /// </summary>
	    public virtual AcadTextStyle ActiveTextStyle
	    {
            [MethodImpl(MethodImplOptions.NoInlining)]
		    get
		    {
                return new AcadTextStyle(GetObjectValue("ActiveTextStyle"));
		    }
            [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    LateSet("ActiveTextStyle", value.cadObj);
		    }
	    }
    }

    /// <summary>
    /// Only Utility works; every other member overridden here throws an Exception with a "not
    /// supported" message.
    /// </summary>
    internal class AcadDocument2 : AcadDocument
    {
        /// <summary>
        /// The application whose ActiveDocument created this document.
        /// </summary>
        private AcadApption2 App;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AcadDocument2(AcadApption2 app) : base(null)
        {
            this.App = app;
        }

        /// <summary>
        /// Builds a new AcadUtility2 from this document on each access, so the result is never
        /// null.
        /// </summary>
        public override AcadUtility Utility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new AcadUtility2(this);
            }
        }

        public override AcadLayers Layers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                throw new Exception("Layers not supported!");
            }
        }

        public override AcadLayer ActiveLayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                throw new Exception("ActiveLayer not supported!");
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                throw new Exception("ActiveLayer not supported!");
            }
        }

        /// <summary>
        /// These variable, command and handle members throw regardless of their arguments, so code
        /// that can run on the message-based route must avoid them or catch the exception.
        /// </summary>
        public override object GetVariable(string name)
        {
            throw new Exception("GetVariable not supported!");
        }

        public override void SetVariable(string name, object value)
        {
            throw new Exception("SetVariable not supported!");
        }

        public override void SendCommand(string value)
        {
            throw new Exception("SendCommand not supported!");
        }

        public override AcadEntity HandleToObject(string value)
        {
            throw new Exception("HandleToObject not supported!");
        }

        public override AcadModelSpace ModelSpace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                throw new Exception("ModelSpace not supported!");
            }
        }

        public override AcadTextStyles TextStyles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                throw new Exception("TextStyles not supported!");
            }
        }

        public override AcadTextStyle ActiveTextStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                throw new Exception("ActiveTextStyle not supported!");
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                throw new Exception("ActiveTextStyle not supported!");
            }
        }
    }
}
