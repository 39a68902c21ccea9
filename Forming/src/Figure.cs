/*
 * Base class for document items: it holds a packed colour, a layer name and a mode byte, and
 * routes drawing, grip editing, dragging, text input and file I/O through internal I_ wrappers to
 * virtual hooks that subclasses override. Persistence writes a marker byte, the colour and the
 * layer, and Clone reuses that pair by writing into a fresh stream, creating an instance of the
 * runtime type and reading back, so each subclass's WriteFile and ReadFile must read exactly what
 * they write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Grand;

namespace Forming
{
    public abstract class Figure
    {
        /// <summary>
        /// Owning document, read through Doc; not serialized, so Clone does not copy it.
        /// </summary>
        internal Forming m_doc;
        /// <summary>
        /// Bit flags read by the properties below: bit 1 set means hidden, bit 2 selected, bit 3
        /// focused; not serialized.
        /// </summary>
        internal byte m_mode = 0;
        protected Figure()
        {
        }
        public Forming Doc { get { return m_doc; } }
        /// <summary>
        /// Colour packed as ARGB in one uint, opaque white by default.
        /// </summary>
        private uint mColor = (uint)System.Drawing.Color.White.ToArgb();
        string mLayer;
        public event SelectStateChangeEventHandler SelectStateChange;
        internal void InitiationSelectStateChange()
        {
            // Copying the delegate first keeps a handler removed after the null check from turning
            // the call into a null dereference.
            var c = SelectStateChange;
            if (c != null)
            {
                c(this, this.IsSelect);
            }
        }
        /// <summary>
        /// Whitespace is trimmed and an empty name is stored as null; the getter returns "" for
        /// null, so both mean no layer.
        /// </summary>
        public string Layer { get {
            if (mLayer != null)
            {
                return mLayer;
            }
            return ""; } set {
            mLayer = value.Trim();
            if (mLayer == "")
            {
                mLayer = null;
            }
        } }
        public System.Drawing.Color Color
        {
            get
            {
                // Unpacks alpha, red, green and blue from the high byte down; e.g. 0xFF0000FF
                // gives opaque blue.
                int a = (int)(mColor >> 24);
                int r = (int)((mColor >> 16) & 0x000000ff);
                int g = (int)((mColor >> 8) & 0x000000ff);
                int b = (int)(mColor & 0x000000ff);
                return System.Drawing.Color.FromArgb(a, r, g, b);
            }
            set
            {
                mColor = (uint)value.ToArgb();
            }
        }
        
        public bool IsSelect
        {
            get { return (this.m_mode >> 2 & 1) == 1; }
        }

        public bool Focus
        {
            get { return (this.m_mode >> 3 & 1) == 1; }
            set
            {
                if (value)
                {
                    this.m_mode = (byte)(this.m_mode | FigureMode.Grip);
                }
                else
                {
                    this.m_mode = (byte)(this.m_mode & ~FigureMode.Grip);
                }
            }
        }
        public bool Visible {
            get { return (this.m_mode >> 1 & 1) == 0; }
            set
            {
                if (value)
                {
                    this.m_mode = (byte)(this.m_mode & ~FigureMode.Instance);
                }
                else
                {
                    this.m_mode = FigureMode.Instance;
                }
            }
        }
        protected virtual void Draw(Monitor g)
        {

        }
        /// <summary>
        /// Each I_ method lets code in this assembly reach a protected hook and only forwards to
        /// it.
        /// </summary>
        internal void I_Draw(Monitor g)
        {
            this.Draw(g);
        }
        protected virtual void GetGrips(List<Grip> gs)
        {

        }
        internal void I_GetGrips(List<Grip> gs)
        {
            this.GetGrips(gs);
        }
        protected virtual void MoveGrip(Grip gp, Vectorf v)
        {

        }
        internal void I_MoveGrip(Grip gp, Vectorf v)
        {
            this.MoveGrip(gp, v);
        }
        public virtual void Transform(MatrixF m)
        {

        }
        protected virtual bool Drag(MatrixF m, Editor e)
        {
            return false;
        }
        internal bool I_Drag(MatrixF m, Editor e)
        {
            return Drag(m, e);
        }
        protected virtual bool ReceiveInput(string edit, string value)
        {
            return false;
        }
        internal bool I_ReceiveInput(string edit, string value)
        {
            return this.ReceiveInput(edit, value);
        }
        /// <summary>
        /// Layout: one zero byte, the colour, then the layer text in the system default encoding;
        /// ReadFile consumes the same sequence.
        /// </summary>
        public virtual void WriteFile(FStream f)
        {
            ((ArrayStream)f).WriteByte(0);
            f.WriteUInt32(mColor);
            f.WriteText(mLayer, Encoding.Default);
        }
        internal void I_WriteFile(FStream f)
        {
            WriteFile(f);
        }
        public virtual void ReadFile(FStream f)
        {
            ((ArrayStream)f).ReadByte();
            mColor = f.ReadUInt32();
            this.Layer = f.ReadText(Encoding.Default);
        }
        internal void I_ReadFile(FStream f)
        {
            ReadFile(f);
        }
        /// <summary>
        /// Activator with nonPublic true allows a non-public parameterless constructor. The mode
        /// byte, document and event handlers are not written, so the copy keeps whatever its
        /// constructor sets for them.
        /// </summary>
        public virtual Figure Clone()
        {
            Figure f = null;
            FStream fs = new FStream();
            this.WriteFile(fs);
            f = (Figure)Activator.CreateInstance(GetType(), true);
            ((ArrayStream)fs).Position = 0;
            f.ReadFile(fs);
            return f;
        }
    }
}
