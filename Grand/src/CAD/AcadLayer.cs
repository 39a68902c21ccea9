/*
 * Wraps a late-bound CAD layer object and exposes its properties by member name through the
 * AcadObject helpers LateGet, LateSet, LateCall and GetObjectValue. Each read converts the
 * returned object with the Visual Basic runtime Conversions helpers, so a value that cannot be
 * converted raises an exception rather than yielding a default. Every member is virtual so that
 * AcadLayer2 can replace the late-bound path with handle-based calls while callers keep using the
 * AcadLayer type. Name, Used and TrueColor are read-only; the other state properties are
 * read-write.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Grand.CAD
{
    public class AcadLayer : AcadObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AcadLayer(object obj) : base(obj)
        {
        }

        /// <summary>
        /// 记录的名称
        /// </summary>
        public virtual string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Name has no setter, so renaming a layer is not possible through this type.
                return Conversions.ToString(this.LateGet("Name"));
            }
        }

        /// <summary>
        ///  记录的颜色号（1–255）
        /// </summary>
        public virtual int Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The value comes back as an object and Conversions.ToInteger turns it into an
                // int; a non-numeric result throws.
                return Conversions.ToInteger(this.LateGet("Color"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("Color", value);
            }
        }

        /// <summary>
        ///  记录的冻结状态
        /// </summary>
        public virtual bool Freeze
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToBoolean(this.LateGet("Freeze"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("Freeze", value);
            }
        }

        /// <summary>
        ///  记录的开合状态
        /// </summary>
        public virtual bool LayerOn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToBoolean(this.LateGet("LayerOn"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("LayerOn", value);
            }
        }

        /// <summary>
        ///  记录的锁定状态
        /// </summary>
        public virtual bool Lock
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToBoolean(this.LateGet("Lock"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("Lock", value);
            }
        }

        /// <summary>
        ///  记录的打印状态
        /// </summary>
        public virtual bool Plottable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToBoolean(this.LateGet("Plottable"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("Plottable", value);
            }
        }

        /// <summary>
        ///  图层的视图框冻结状态
        /// </summary>
        public virtual bool ViewportDefault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToBoolean(this.LateGet("ViewportDefault"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("ViewportDefault", value);
            }
        }

        /// <summary>
        ///  记录是否被应用
        /// </summary>
        public virtual bool Used
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Read-only, so whether the layer is in use can only be queried, never set.
                return Conversions.ToBoolean(this.LateGet("Used"));
            }
        }



        /// <summary>
        ///  颜色
        /// </summary>
        public virtual System.Drawing.Color TrueColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // TrueColor is itself a late-bound object, so its Red, Green and Blue members are
                // read with separate NewLateBinding calls that take no arguments.
                object tcs = this.GetObjectValue("TrueColor");
                int R = Conversions.ToInteger(NewLateBinding.LateGet(tcs, null, "Red", new object[0], null, null, null));
                int G = Conversions.ToInteger(NewLateBinding.LateGet(tcs, null, "Green", new object[0], null, null, null));
                int B = Conversions.ToInteger(NewLateBinding.LateGet(tcs, null, "Blue", new object[0], null, null, null));
                // The three-argument FromArgb makes an opaque colour and throws ArgumentException
                // if any component falls outside 0 to 255.
                return System.Drawing.Color.FromArgb(R, G, B);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Delete()
        {
            // Passes no arguments to the late-bound Delete member and returns nothing, so any
            // failure surfaces only as an exception.
            this.LateCall("Delete", null);
        }



    }

}
