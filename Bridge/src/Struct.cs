/*
 * Builds and stores a five-column table from drawing text. BaseTxt turns a text entity into a box
 * anchored at its aligned corner, with whitespace-stripped content and a numeric flag. LiePosition
 * matches header texts to the standard columns by keyword. ComTable owns a ComColumn array and a
 * ComRow array; columns must exist before rows, because each row gets one cell slot per column.
 * Row heights live in the MultData held as the Text of each row's column-1 cell, where a stored 0
 * follows the table's Height. Read and Write must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Snow;
using Grand;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
#pragma warning disable CS1591
#pragma warning disable CA2211
#pragma warning disable CS0414
#pragma warning disable CS0168
#pragma warning disable CS0219

namespace Bridge
{
/// <summary>
/// Wraps one drawing text entity with its box, content and orientation so texts can be compared and
/// laid out as table cells.
/// </summary>
internal class BaseTxt
{///<summary>表格前期文字用的txt类</summary>
   internal string Txt;
   internal int Height;
   internal double Width;
   internal Bound2d Bound;
   internal Point2d MinPoint;
   internal Point2d Point;
   internal Vector2d N;
   internal bool IsUsed;
   internal object Tag;
   internal bool IsNum;
   /// <summary>
   /// With IsX it returns the point reached by going Width along N from Point; otherwise it moves
   /// Height - 15 along N turned by Rotate90. For example, Point (0,0), N (1,0) and Width 50 give
   /// (50,0).
   /// </summary>
   internal Point2d GongNeng(bool IsX=true)
   {
       if (IsX) return this.Point + this.N * this.Width;
       return this.Point + this.N.Rotate90() * (this.Height - 15);
   }
   /// <summary>
   /// Strict overlap of the two X ranges, so boxes that only touch do not count: with this box at X
   /// 0..10, a box starting at X 10 returns false.
   /// </summary>
   internal bool IsInsertX(BaseTxt txt) { Bound2d bd = txt.Bound; return bd.X1 < Bound.X2 && bd.X2 > this.Bound.X1; }
   internal bool IsInsertY(BaseTxt txt) { Bound2d bd = txt.Bound; return bd.Y1 < Bound.Y2 && bd.Y2 > this.Bound.Y1; }
   internal BaseTxt() { IsUsed = false; IsNum = false; }
   /// <summary>
   /// The text must also be an Entity, since the bounding box comes from the cast result and a
   /// failed cast would throw on BoundingBox.
   /// </summary>
   internal BaseTxt(IText txt)
   {
       IsUsed = false;
       IsNum = false;
       Entity ett = txt as Entity;
       Bound3d bd3d = ett.BoundingBox();
       this.Bound = new Bound2d(bd3d.RTPoint.To2d(), bd3d.LBPoint.To2d());
       this.Txt = extract(txt.Text);
       double val_=0;
       // IsNum is tested on the stripped text, so "1 2" becomes "12" and counts as a number.
       this.IsNum = double.TryParse(this.Txt,out val_);
       this.Height = txt.Height.ConvertTo();
       this.N = new Vector2d(Math.Cos(txt.Angle), Math.Sin(txt.Angle));
       // Width is measured on the original text, spaces included, not on the stripped Txt.
       this.Width = Geometry.GetStringWidth(txt.Text, this.Height, txt.Xscale);
       Vector2d nx = this.N;
       Point2d p = txt.Point.To2d();
       // Moves the insertion point back to the corner from which Width runs along N and Height
       // runs perpendicular, by half or full width and half or full height depending on the
       // alignment code. Codes not listed leave the point as is. Example: alignment 2, point
       // (100,0), N (1,0), Width 30 gives (70,0).
       switch (txt.Alignment)
       {
            case 1:
                p -= nx * (this.Width * 0.5);
                break;
            case 2:
                p -= nx * (this.Width);
                break;
            case 4:
                nx = nx.Rotate90();
                p -= nx * (this.Height * 0.5);
                break;
            case 5:
                p -= nx * (this.Width * 0.5);
                nx = nx.Rotate90();
                p -= nx * (this.Height * 0.5);
                break;
            case 6:
                p -= nx * (this.Width);
                nx = nx.Rotate90();
                p -= nx * (this.Height * 0.5);
                break;
            case 8:
                nx = nx.Rotate90();
                p -= nx * Height;
                break;
            case 9:
                p -= nx * (this.Width * 0.5);
                nx = nx.Rotate90();
                p -= nx * this.Height;
                break;
            case 10:
                p -= nx * Width;
                nx = nx.Rotate90();
                p -= nx * Height;
                break;
       }
       // MinPoint is the box centre; it uses N rather than nx because some cases have already
       // rotated nx.
       this.MinPoint = p + this.N * Width * 0.5 + this.N.Rotate90() * this.Height * 0.5;
       this.Point = p;
   }
   private string extract(string txt)
   {
       txt = txt.Replace(true);
       // Removes every whitespace character so multi-line or spaced headers compare as one word.
       Regex reg = new Regex(@"\s");
       return reg.Replace(txt, "");
   }
   public override string ToString() { return this.Txt; }
}
internal class LineArray : List<BaseLine>
{
   public LineArray() { }
}
/// <summary>
/// A new table starts with the five ColNames columns and no rows.
/// </summary>
internal class ComTable:IFileObject
{///<summary>明细表对象</summary>
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   int height;internal int Height { get { return height; } set { height = value; } }
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   short theight;internal short THeight { get { return theight; } set { theight = value; } }
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   short aheight; internal short AHeight { get { return aheight; } set { aheight = value; } }

   /// <summary>
   /// Null until the first CreateRow; each new row is appended by UntilClass.ArrayAdd.
   /// </summary>
   internal ComRow[] Rows;
   internal ComColumn[] Columns;
   internal int RowCount
   {
       get { if (this.Rows == null) return 0;return this.Rows.Length; }
   }
   internal int ColCount
   {
       get { if (this.Columns == null)return 0; return this.Columns.Length; }
   }
   /// <summary>
   /// Columns must be set, as Sum on a null array throws.
   /// </summary>
   internal int TableWidth
   {
       get { 
           return this.Columns.Sum(F=>F.Width); 
       }
   }
   internal readonly static string[] ColNames = new string[] { "序号", "名称", "长度(cm)", "数量", "备注" };
   internal readonly static string[] JianTuTitle = new string[] { "单件截图", "套件截图", "编号", "材质", "式样", "数量", "长度", "方向", "共重", "回路图", "备注" };
   public ComTable()
   {
       height = 100;
       theight = 60; aheight = 60;
       this.Rows = null;
       this.Columns = null;
       this.CreateColumn(ColNames);
   }
   /// <summary>
   /// Column comes first, then row. A missing cell yields a new empty cell that is not stored in
   /// the row, so setting its Text does not change the table.
   /// </summary>
   internal ComCell this[int c, int r]
   {
       get
       {
           var cel = this.Rows[r][c];
           if (cel == null) return new ComCell("", this.Rows[r]);
           return cel;
       }
   }
   /// <summary>
   /// Replaces Columns only; rows already made keep their old cell count. When widths are given
   /// there must be at least as many as names, otherwise each column keeps the default 80.
   /// </summary>
   internal void CreateColumn(IList<string> ColName, IList<short> ColWidth = null)
   {
       int count = ColName.Count;
       this.Columns = new ComColumn[count];
       for (int i = 0; i < count; i++)
       {
           string nam = ColName[i];
           this.Columns[i] = new ComColumn(this, i, nam);
           if (ColWidth != null) this.Columns[i].Width = ColWidth[i];
       }
   }
   /// <summary>
   /// Returns null when there are no columns, since a row's length comes from the column count.
   /// </summary>
   internal ComRow CreateRow()
   {
       if (this.Columns == null) return null;
       ComRow row = new ComRow(this, this.Columns.Length);
       UntilClass.ArrayAdd(ref this.Rows, row);
       return row;
   }
   /// <summary>
   /// Here row is a 0-based data row index: negatives give 0 and indexes past the end are clamped
   /// to the last row. A row with no column-1 cell uses the table Height.
   /// </summary>
   internal int RowHeight(int row)
   {///根据行来获取该行高度***********************************************************************
       if (row < 0) return 0; //***************************************最小索引为0*************************
       if (row >= this.RowCount) row = this.RowCount - 1;//***********索引最大为行数-1*********************
       if (this.Rows[row][1] == null) return this.Height;
       return ((MultData)this.Rows[row][1].Text).Height(this.Height);
   }
   /// <summary>
   /// Unlike RowHeight, row 0 here means the title row and sets Height, so data row n is addressed
   /// as n+1.
   /// </summary>
   internal void SetRowHeight(int row, int H)
   {
       if (row < 0) return;//*************行索引最小为0*************************************
       if (row == 0) { this.Height = H; }//*****行索引为0时表示的是标题栏高度
       else
       {
           if (H < 0) return;
           // With Height 100, H = 102 is stored as 0, meaning the row follows the default height.
           if (Math.Abs(H - this.Height) < 3) H = 0;//***********当相减的绝对值小于3时，**************
           row -= 1;//***************都是设为零*****************************************************
           if(this.Rows[row][1]==null||this.Rows[row][1].Text==null ) return;
           ((MultData)this.Rows[row][1].Text).height = (ushort)H;
       }
   }
   /// <summary>
   /// Finds the row by reference. H = 0 is ignored, and values within 3 of Height are stored as 0
   /// as in the index overload.
   /// </summary>
   internal void SetRowHeight(ComRow row, int H)
   {///设置行高*********************************************************************************
       if (row == null || H == 0) return;
       int pre = Array.IndexOf(this.Rows, row);
       if (pre < 0) return;
       if (Math.Abs(H - this.Height) < 3) H= 0;//*********************为了数据的简洁，与标题
       if (this.Rows[pre][1] == null || this.Rows[pre][1].Text == null) return;
       ((MultData)this.Rows[pre][1].Text).height = (ushort)H;
   }
   /// <summary>
   /// Sums the title Height and the heights of the first row data rows; a negative or too large row
   /// means all rows. With Height 100 and two rows that have no column-1 cell, TableHeight(2) gives
   /// 300.
   /// </summary>
   internal int TableHeight(int row)
   {
       if (row < 0 || row > this.RowCount) row = this.RowCount;
       int h = this.Height;
       for (int i = 0; i < row; i++)
       {
           h += this.RowHeight(i);
       }
       return h;
   }
   /// <summary>
   /// Parses the length column (index 2). A bad index, a missing cell, non-string Text or a failed
   /// Extract each give a default JB_ZJ. Only the local copy of the text is passed by ref.
   /// </summary>
   internal JB_ZJ RowJBZJ(int row)
   {
       if (row < 0 || row >= this.RowCount) return new JB_ZJ();
       ComCell cel = this.Rows[row][2];
       if (cel == null) return new JB_ZJ();
       string txt = cel.Text as String;
       var jbzj = JB_ZJ.Extract(ref txt);
       if (jbzj == null) return new JB_ZJ();
       return jbzj.Value;
   }
   /// <summary>
   /// For each standard column in order, it scans the header texts in uppercase and takes the first
   /// one containing any keyword; unmatched columns stay -1. Headers NO, 名称, 长度, 数量 give 0, 1, 2, 3
   /// and -1 for 备注.
   /// </summary>
   internal static int[] LiePosition(BaseTxtArray[] bases)
   {
       int[] a = ColNames.Select(F=>-1).ToArray();
       for (int i = 0; i < a.Length; i++)
       {
           List<string> lst = new List<string>();
           switch (ColNames[i])
           {
               case "序号":
                   lst.Add("NO");
                   break;
               case "名称":
                   // Any JianTuTitle heading other than the length and quantity ones, or its own
                   // heading text, counts as the name column.
                   lst = JianTuTitle.Except(new[] { "长度", "数量" }).ToList();
                   lst.Add("名称");
                   break;
               case "长度(cm)":
                   lst.Add("长度");
                   lst.Add("LENGTH");
                   lst.Add("长");
                   lst.Add("L=");
                   lst.Add("L~");
                   lst.Add("尺寸");
                   lst.Add("SIZE");
                   lst.Add("DIMENSION");
                   lst.Add("CM");
                   lst.Add("MM");
                   lst.Add("Ø");
                   lst.Add("直径");
                   break;
               case "数量":
                   lst.Add("数量");
                   lst.Add("BJSL");
                   lst.Add("BJSS");
                   lst.Add("SUM");
                   lst.Add("QTY");
                   break;
               case "备注":
                   lst.Add("备注");
                   break;
               default:
                   continue;
           }
           for (int j = 0; j < bases.Length; j++)
           {
               // Skips a header already claimed by an earlier column, so one header never fills
               // two columns and earlier columns win.
               if (a.Contains(j)) continue;
               string str = bases[j].ToString().ToUpper();
               foreach (var st in lst)
               {
                   if (str.Contains(st))
                   {
                       a[i] = j;
                       break;
                   }
               }
               if (a[i] != -1) break;
           }
       }
       return a;
   }
   public void Read(IReadObject f) { this.read(f as FStream); }
   /// <summary>
   /// The version byte is read and ignored. A column count of 0 ends the read, as write stops there
   /// too, and the default columns stay.
   /// </summary>
   private void read(FStream fs)
   {
       fs.ReadByte();//**********************************版本
       this.Height = fs.ReadInt32();
       this.THeight = fs.ReadInt16();
       this.AHeight = fs.ReadInt16();
       int count = fs.ReadInt32();//***********************列数
       if (count == 0) return;
       var names = new List<string>();
       var wid = new List<short>();
       for (int i = 0; i < count; i++)
       {
           names.Add(fs.ReadText(VerClass.TxtEncoding));
           wid.Add(fs.ReadInt16());
       }
       this.CreateColumn(names, wid);
       int row_cnt = fs.ReadInt32();
       for (int i = 0; i < row_cnt; i++)
       {
           // New rows are appended to any rows the table already holds.
           var row = this.CreateRow();
           for (int j = 0; j < count; j++)
           {
               if (fs.ReadBool())
               {
                   row[j] = fs.ReadObject<ComCell>();
                   // The cell's row link is not stored in the stream, so it is restored here.
                   row[j].Row = row;
               }
           }
       }
   }
   public void Write(IWriteObject f) { this.write(f as FStream); }
   /// <summary>
   /// Layout: version byte, Height, THeight, AHeight, column count, then each column's name and
   /// width, row count, and for each cell a presence flag followed by the cell when present.
   /// </summary>
   private void write(FStream fs)
   {
       fs.WriteByte((byte)0);//*************************************版本
       fs.WriteInt32(this.Height);
       fs.WriteInt16(this.THeight); fs.WriteInt16(this.AHeight);
       int count = this.ColCount;
       fs.WriteInt32(count);//****************************************列数
       if (count == 0) return;
       for (int i = 0; i < count; i++)
       {
           fs.WriteText(this.Columns[i].Name, VerClass.TxtEncoding);
           fs.WriteInt16(this.Columns[i].Width);
       }
       int row_cnt = this.RowCount;
       fs.WriteInt32(row_cnt);
       for (int i = 0; i < row_cnt; i++)
       {
           for (int j = 0; j < count; j++)
           {
               var cel = this.Rows[i][j];
               fs.WriteBool(cel != null);
               if (cel == null) continue;
               cel.Write(fs);
           }
       }
   }
   
}
/// <summary>
/// Holds a fixed-length slot array sized at creation; slots stay null until a cell is assigned.
/// </summary>
internal class ComRow
{///<summary>明细表行</summary>
   internal ComTable Table;
   internal ComCell[] Cells;
   internal ComCell this[int p]
   {
       get
       {
           return this.Cells[p];
       }
       set
       {
           this.Cells[p] = value;
       }
   }
   internal ComRow(ComTable table, int Length)
   {
       this.Table = null;
       this.Cells = null;
       this.Table = table;
       this.Cells = new ComCell[Length];
   }
}
/// <summary>
/// Width defaults to 80, and an empty name becomes the index in brackets, such as "[3]".
/// </summary>
internal class ComColumn
{///<summary>明细表列</summary>
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   int index; internal int Index { get { return index; } set { index = value; } }
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   string nam; internal string Name { get { return nam; } set { nam = value; } }
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   short wid; internal short Width { get { return wid; } set { wid = value; } }
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   ComTable table; internal ComTable Table { get { return table; } set { table = value; } }

   internal ComColumn(ComTable table, int p, string name = null)
   {
       this.wid = 80;
       this.Table = table;
       this.Index = p;
       if (!string.IsNullOrEmpty(name)) this.Name = name;
       else this.Name = "[" + p + "]";
   }
   /// <summary>
   /// Looks up the cell through the table, so a missing cell gives an empty placeholder, and a
   /// column with no table gives null.
   /// </summary>
   internal ComCell this[int p] {
       get
       {
           if (this.Table == null) return null;
           return this.Table[this.Index, p];
       }
   }
   
}
/// <summary>
/// Text is an arbitrary object; for column 1 the table casts it to MultData to read and set row
/// heights.
/// </summary>
internal class ComCell:IFileObject
{///<summary>明细表单元</summary>
   internal object Text;
   internal ComRow Row;
   public ComCell()
   {
       this.Row = null;
   }
   internal ComCell(string Txt, ComRow row)
   {
       this.Row = null;
       this.Text = Txt;
       this.Row = row;
   }
   /// <summary>
   /// Writes a version byte and then Text; Row is not written, and ComTable.read sets it again
   /// after loading.
   /// </summary>
   public void Write(IWriteObject f)
   {
       FStream fs = f as FStream;
       fs.WriteByte((byte)0);//************************版本号
       UntilClass.WriteObjectC(fs, this.Text);
   }
   public void Read(IReadObject f)
   {
       FStream fs = f as FStream;
       fs.ReadByte();
       this.Text = UntilClass.ReadObjectC(fs);
   }
}
}
