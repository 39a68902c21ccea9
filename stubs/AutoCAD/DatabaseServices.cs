// Stand-in for Autodesk.AutoCAD.DatabaseServices: a small in-memory drawing database (objects, XData, transactions that roll back).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    public enum DxfCode
    {
        Operator = -4, Start = 0, ExtendedDataRegAppName = 1001, ExtendedDataInteger32 = 1071,
    }

    public struct TypedValue
    {
        public short TypeCode { get; }
        public object Value { get; }
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public override string ToString() => $"({TypeCode},{Value})";
    }

    public class ResultBuffer : IEnumerable, IDisposable
    {
        private readonly List<TypedValue> values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { this.values.AddRange(values); }
        public void Add(TypedValue value) => values.Add(value);
        public TypedValue[] AsArray() => values.ToArray();
        public IEnumerator GetEnumerator() => values.GetEnumerator();
        public void Dispose() { }
    }

    /// <summary>Refers to an object of the in-memory database.</summary>
    public struct ObjectId
    {
        internal DBObject Object;
        internal ObjectId(DBObject o) { Object = o; }
        public static ObjectId Null => default(ObjectId);
        public bool IsNull => Object == null;
        public static bool operator ==(ObjectId a, ObjectId b) => a.Object == b.Object;
        public static bool operator !=(ObjectId a, ObjectId b) => a.Object != b.Object;
        public override bool Equals(object o) => o is ObjectId id && id.Object == Object;
        public override int GetHashCode() => Object == null ? 0 : Object.GetHashCode();
    }

    public class DBObject : IDisposable
    {
        private TypedValue[] xdata;
        internal bool erased;
        internal Database db;
        public ObjectId ObjectId => new ObjectId(this);
        public Database Database => db;
        public bool IsErased => erased;
        /// <summary>
        /// Does nothing here, since open modes are not tracked.
        /// </summary>
        public void UpgradeOpen() { }
        public void Erase() => Erase(true);
        public void Erase(bool erasing) { erased = erasing; }

        /// <summary>Reads all XData. Setting replaces only the applications named in the buffer.</summary>
        public ResultBuffer XData
        {
            get => xdata == null || xdata.Length == 0 ? null : new ResultBuffer(xdata);
            // Application names are not checked here. AutoCAD throws eRegappIdNotFound for one
            // that is not registered.
            set
            {
                var all = Split(xdata);
                foreach (var app in Split(value?.AsArray())) all[app.Key] = app.Value;
                xdata = all.Values.Where(v => v.Length > 1).SelectMany(v => v).ToArray();
            }
        }

        public ResultBuffer GetXDataForApplication(string appName)
        {
            return Split(xdata).TryGetValue(appName ?? "", out var v) && v.Length > 1 ? new ResultBuffer(v) : null;
        }

        private static Dictionary<string, TypedValue[]> Split(TypedValue[] values)
        {
            var d = new Dictionary<string, TypedValue[]>();
            if (values == null) return d;
            List<TypedValue> cur = null;
            foreach (var v in values)
            {
                if (v.TypeCode == (short)DxfCode.ExtendedDataRegAppName)
                {
                    cur = new List<TypedValue> { v };
                    d[(string)v.Value] = null;
                    d[(string)v.Value] = cur.ToArray();
                    continue;
                }
                if (cur == null) throw new InvalidOperationException("eBadDxfSequence");
                cur.Add(v);
                d[(string)cur[0].Value] = cur.ToArray();
            }
            return d;
        }

        internal DBObject Snapshot() => (DBObject)MemberwiseClone();
        internal void Restore(DBObject snap)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(this, f.GetValue(snap));
        }
        public void Dispose() { }
    }

    public class Entity : DBObject
    {
        private short colorIndex = 256;
        public string Layer { get; set; } = "0";
        public short ColorIndex { get => colorIndex; set => colorIndex = value; }
        public Color Color { get => Color.FromColorIndex(ColorMethod.ByAci, colorIndex); set => colorIndex = value.ColorIndex; }
        /// <summary>
        /// Always layer 0 and colour by layer here. AutoCAD takes the current layer and colour of
        /// the database.
        /// </summary>
        public void SetDatabaseDefaults() { Layer = "0"; colorIndex = 256; }
        public virtual Extents3d GeometricExtents => new Extents3d(new Point3d(), new Point3d());
        /// <summary>
        /// Entities without an override stay where they are here, unlike AutoCAD, which transforms
        /// every entity.
        /// </summary>
        public virtual void TransformBy(Matrix3d m) { }

        /// <summary>Explodes through a registered TransformOverrule, else with the entity's own explode.</summary>
        public void Explode(DBObjectCollection entitySet)
        {
            var o = Overrule.Find<TransformOverrule>(this);
            if (o != null) o.Explode(this, entitySet); else SubExplode(entitySet);
        }
        internal virtual void SubExplode(DBObjectCollection entitySet) => throw new InvalidOperationException("eNotApplicable");

        public void GetGripPoints(GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var o = Overrule.Find<GripOverrule>(this);
            if (o != null) o.GetGripPoints(this, grips, curViewUnitSize, gripSize, curViewDir, bitFlags); else SubGetGripPoints(grips);
        }
        public void MoveGripPointsAt(GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            var o = Overrule.Find<GripOverrule>(this);
            if (o != null) o.MoveGripPointsAt(this, grips, offset, bitFlags); else SubMoveGripPointsAt(grips, offset);
        }
        /// <summary>
        /// Entities other than Line offer no grips here, though AutoCAD gives them grips too.
        /// </summary>
        internal virtual void SubGetGripPoints(GripDataCollection grips) { }
        internal virtual void SubMoveGripPointsAt(GripDataCollection grips, Vector3d offset) { }
    }

    public class Line : Entity
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public Line() { }
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Vector3d Delta => EndPoint - StartPoint;
        public double Length => Delta.Length;
        /// <summary>Angle from the X axis, 0 to 2π.</summary>
        public double Angle => new Vector2d(Delta.X, Delta.Y).Angle;
        public override void TransformBy(Matrix3d m) { StartPoint = m * StartPoint; EndPoint = m * EndPoint; }
        public override Extents3d GeometricExtents => new Extents3d(StartPoint, EndPoint);

        // Grips of a line: start, middle, end; the middle one moves the whole line.
        internal override void SubGetGripPoints(GripDataCollection grips)
        {
            grips.Add(new GripData { GripPoint = StartPoint, Index = 1 });
            grips.Add(new GripData { GripPoint = StartPoint + Delta * 0.5, Index = 2 });
            grips.Add(new GripData { GripPoint = EndPoint, Index = 3 });
        }
        internal override void SubMoveGripPointsAt(GripDataCollection grips, Vector3d offset)
        {
            foreach (GripData g in grips)
            {
                if (g.Index == 1 || g.Index == 2) StartPoint += offset;
                if (g.Index == 3 || g.Index == 2) EndPoint += offset;
            }
        }
    }

    public class Polyline : Entity
    {
        public class Vertex { public Point2d Point; public double Bulge, StartWidth, EndWidth; }
        private List<Vertex> vertices = new List<Vertex>();
        public int NumberOfVertices => vertices.Count;
        public double Thickness { get; set; }
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            vertices = new List<Vertex>(vertices);
            vertices.Insert(index, new Vertex { Point = pt, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }
        public Point2d GetPoint2dAt(int index) => vertices[index].Point;
        /// <summary>
        /// Bulges are ignored here, so arc segments count only by their end points, unlike AutoCAD.
        /// </summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                var e = new Extents3d(new Point3d(vertices[0].Point.X, vertices[0].Point.Y, 0), new Point3d(vertices[0].Point.X, vertices[0].Point.Y, 0));
                foreach (var v in vertices) e.AddPoint(new Point3d(v.Point.X, v.Point.Y, 0));
                return e;
            }
        }
    }

    public class Polyline2d : Entity { }

    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1 }

    public class DBText : Entity
    {
        public string TextString { get; set; } = "";
        public Point3d Position { get; set; }
        public Point3d AlignmentPoint { get; set; }
        public TextHorizontalMode HorizontalMode { get; set; }
        public double Height { get; set; } = 2.5;
        public double Rotation { get; set; }
        public double WidthFactor { get; set; } = 1.0;
        public override void TransformBy(Matrix3d m) { Position = m * Position; AlignmentPoint = m * AlignmentPoint; }

        /// <summary>The box of the text, taking each character as Height × WidthFactor wide.</summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                double w = TextString.Length * Height * WidthFactor;
                Point3d origin = Position;
                if (HorizontalMode == TextHorizontalMode.TextCenter)
                    origin = AlignmentPoint - new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0) * (w / 2);
                var e = new Extents3d(origin, origin);
                foreach (var c in new[] { new Vector2d(w, 0), new Vector2d(0, Height), new Vector2d(w, Height) })
                {
                    var r = c.RotateBy(Rotation);
                    e.AddPoint(origin + new Vector3d(r.X, r.Y, 0));
                }
                return e;
            }
        }
    }

    public class AttributeReference : DBText { }

    public class AttributeCollection : IEnumerable
    {
        private readonly List<ObjectId> ids = new List<ObjectId>();
        public int Count => ids.Count;
        public ObjectId this[int index] => ids[index];
        public ObjectId AppendAttribute(AttributeReference a) { ids.Add(a.ObjectId); return a.ObjectId; }
        public IEnumerator GetEnumerator() => ids.GetEnumerator();
    }

    public class BlockReference : Entity
    {
        public Point3d Position { get; set; }
        public AttributeCollection AttributeCollection { get; } = new AttributeCollection();
    }

    public abstract class Dimension : Entity
    {
        public string DimensionText { get; set; } = "";
        public Point3d TextPosition { get; set; }
    }

    public class RotatedDimension : Dimension
    {
        public Point3d XLine1Point { get; set; }
        public Point3d XLine2Point { get; set; }
    }

    public class AlignedDimension : Dimension
    {
        public Point3d XLine1Point { get; set; }
        public Point3d XLine2Point { get; set; }
    }

    public struct Extents3d
    {
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        public Extents3d(Point3d a, Point3d b)
        {
            MinPoint = new Point3d(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
            MaxPoint = new Point3d(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        }
        public void AddPoint(Point3d p) { var e = new Extents3d(MinPoint, p); var f = new Extents3d(MaxPoint, p); MinPoint = e.MinPoint; MaxPoint = f.MaxPoint; }
    }

    public class DBObjectCollection : IEnumerable
    {
        private readonly List<DBObject> items = new List<DBObject>();
        public int Count => items.Count;
        public DBObject this[int index] => items[index];
        public int Add(DBObject o) { items.Add(o); return items.Count - 1; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class BlockTable : DBObject
    {
        internal readonly Dictionary<string, ObjectId> records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public ObjectId this[string name] => records[name];
    }

    public class BlockTableRecord : DBObject, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        internal List<Entity> entities = new List<Entity>();
        public string Name { get; set; }

        public ObjectId AppendEntity(Entity e)
        {
            e.db = db;
            entities = new List<Entity>(entities) { e };
            db.TransactionManager.TopTransaction?.Created(e, this);
            return e.ObjectId;
        }
        internal void Remove(Entity e) { entities = entities.Where(x => x != e).ToList(); }
        public IEnumerator<ObjectId> GetEnumerator() => entities.Where(e => !e.IsErased).Select(e => e.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>One drawing: a block table holding model space.</summary>
    public class Database
    {
        public ObjectId BlockTableId { get; }
        public TransactionManager TransactionManager { get; }
        public Database()
        {
            TransactionManager = new TransactionManager();
            var bt = new BlockTable { db = this };
            var ms = new BlockTableRecord { db = this, Name = BlockTableRecord.ModelSpace };
            bt.records[ms.Name] = ms.ObjectId;
            BlockTableId = bt.ObjectId;
        }
    }

    public class TransactionManager
    {
        internal readonly Stack<Transaction> open = new Stack<Transaction>();
        public Transaction TopTransaction => open.Count == 0 ? null : open.Peek();
        public Transaction StartTransaction()
        {
            var t = new Transaction(this, TopTransaction);
            open.Push(t);
            return t;
        }
    }

    /// <summary>
    /// Objects opened or created through a transaction keep their changes on Commit; disposing
    /// without Commit puts them back as they were and removes the new ones.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly TransactionManager manager;
        private readonly Transaction parent;
        private readonly Dictionary<DBObject, DBObject> snapshots = new Dictionary<DBObject, DBObject>();
        private readonly List<KeyValuePair<Entity, BlockTableRecord>> created = new List<KeyValuePair<Entity, BlockTableRecord>>();
        private bool done;
        internal Transaction(TransactionManager manager, Transaction parent) { this.manager = manager; this.parent = parent; }

        /// <summary>
        /// The open mode is ignored here, and erased objects are returned. AutoCAD throws
        /// eWasErased for those, and eNotOpenForWrite when an object opened for read is changed.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.IsNull) throw new ArgumentException("eNullObjectId");
            if (!snapshots.ContainsKey(id.Object)) snapshots[id.Object] = id.Object.Snapshot();
            return id.Object;
        }
        /// <summary>
        /// Does nothing here, because AppendEntity already records the new entity. In AutoCAD, this
        /// call is what adds it to the transaction.
        /// </summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        internal void Created(Entity e, BlockTableRecord owner) => created.Add(new KeyValuePair<Entity, BlockTableRecord>(e, owner));

        public void Commit()
        {
            if (parent != null)
            {
                foreach (var s in snapshots) if (!parent.snapshots.ContainsKey(s.Key)) parent.snapshots[s.Key] = s.Value;
                parent.created.AddRange(created);
            }
            Close();
        }
        public void Abort()
        {
            foreach (var s in snapshots) s.Key.Restore(s.Value);
            foreach (var c in created) c.Value.Remove(c.Key);
            Close();
        }
        private void Close()
        {
            done = true;
            if (manager.open.Count > 0 && manager.open.Peek() == this) manager.open.Pop();
        }
        public void Dispose() { if (!done) Abort(); }
    }

    // ---- overrules ----

    public enum GetGripPointsFlags { GripPointsOnly = 1 }
    public enum MoveGripPointsFlags { Polar = 1 }

    public class GripData
    {
        internal int Index;
        public Point3d GripPoint { get; set; }
    }

    public class GripDataCollection : IEnumerable
    {
        private readonly List<GripData> items = new List<GripData>();
        public int Count => items.Count;
        public GripData this[int index] => items[index];
        public void Add(GripData g) => items.Add(g);
        public bool Remove(GripData g) => items.Remove(g);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class TransformOverrule : Overrule
    {
        public virtual void Explode(Entity entity, DBObjectCollection entitySet) => entity.SubExplode(entitySet);
    }

    public class GripOverrule : Overrule
    {
        public virtual void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
            => entity.SubGetGripPoints(grips);
        public virtual void MoveGripPointsAt(Entity entity, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
            => entity.SubMoveGripPointsAt(grips, offset);
    }
}
