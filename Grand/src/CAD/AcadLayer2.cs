/*
 * Presents a layer addressed by an integer handle instead of a late-bound object, overriding each
 * AcadLayer member to call static helpers on AcadApption2. Passing null to the base constructor
 * means the inherited late-bound paths have no object behind them, so every member that callers
 * use here must go through the overrides. String and boolean properties use
 * Get_Objest_String_Property with the wanted result type as its type argument, and boolean writes
 * use Set_Objest_Boolean_Property. Colour reads and deletion instead go through AcadApption2.Send
 * with a numeric code and the handle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Grand.CAD
{
    public class AcadLayer2 : AcadLayer
    {
        /// <summary>
        /// Handle identifies the layer to AcadApption2; it is wrapped in an IntPtr for the property
        /// helpers and passed as a raw int to Send.
        /// </summary>
        internal int Handle;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AcadLayer2(int hwnd)
            : base(null)
        {
            Handle = hwnd;
        }

        /// <summary>
        /// 记录的名称
        /// </summary>
        public override string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return AcadApption2.Get_Objest_String_Property<string>(new IntPtr(this.Handle), "Name");
            }

        }

        /// <summary>
        ///  记录的颜色号（1–255）
        /// </summary>
        public override int Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Send returns an int directly, so no conversion step is needed here, unlike the
                // base class.
                return AcadApption2.Send(11, this.Handle);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning Color always throws an Exception whose message is "Color", so the
                // colour of a handle-based layer cannot be changed through this property.
                throw new Exception("Color");
            }
        }

        /// <summary>
        ///  记录的冻结状态
        /// </summary>
        public override bool Freeze
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The generic argument bool selects the result type, even though the helper name
                // mentions strings.
                return AcadApption2.Get_Objest_String_Property<bool>(new IntPtr(this.Handle), "Freeze");
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                AcadApption2.Set_Objest_Boolean_Property(new IntPtr(this.Handle), "Freeze", (bool)value);
            }
        }

        /// <summary>
        ///  记录的开合状态
        /// </summary>
        public override bool LayerOn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return AcadApption2.Get_Objest_String_Property<bool>(new IntPtr(this.Handle), "LayerOn");
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                AcadApption2.Set_Objest_Boolean_Property(new IntPtr(this.Handle), "LayerOn", (bool)value);
            }
        }

        /// <summary>
        ///  记录的锁定状态
        /// </summary>
        public override bool Lock
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return AcadApption2.Get_Objest_String_Property<bool>(new IntPtr(this.Handle), "Lock");
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                AcadApption2.Set_Objest_Boolean_Property(new IntPtr(this.Handle), "Lock", (bool)value);
            }
        }

        /// <summary>
        ///  记录的打印状态
        /// </summary>
        public override bool Plottable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return AcadApption2.Get_Objest_String_Property<bool>(new IntPtr(this.Handle), "Plottable");
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                AcadApption2.Set_Objest_Boolean_Property(new IntPtr(this.Handle), "Plottable", (bool)value);
            }
        }

        /// <summary>
        ///  图层的视图框冻结状态
        /// </summary>
        public override bool ViewportDefault
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return AcadApption2.Get_Objest_String_Property<bool>(new IntPtr(this.Handle), "ViewportDefault");
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                AcadApption2.Set_Objest_Boolean_Property(new IntPtr(this.Handle), "ViewportDefault", (bool)value);
            }
        }

        /// <summary>
        ///  记录是否被应用
        /// </summary>
        public override bool Used
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Read-only like the base property; there is no setter to override.
                return AcadApption2.Get_Objest_String_Property<bool>(new IntPtr(this.Handle), "Used");
            }
        }



        /// <summary>
        ///  颜色
        /// </summary>
        public override System.Drawing.Color TrueColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The whole colour arrives as one int from Send rather than as three components.
                int R = AcadApption2.Send(12, this.Handle);
                // The single-argument FromArgb treats the int as packed ARGB, so its high byte
                // becomes alpha; for example 0xFFFF0000 gives opaque red.
                return System.Drawing.Color.FromArgb(R);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Delete()
        {
            // The int returned by Send is discarded, so this method gives the caller no sign of
            // success.
            AcadApption2.Send(13, this.Handle);
        }


    }
}
