/*
 * Holds a list of QuaveroE blocks, keeps it ordered on each add, and exposes it as a name-grouped
 * TreeView, as the subset matching a floor's rounded elevation, or as text. ToString writes each
 * block inside a WallColumn.QuaveroKu element, and the XmlNode constructor rebuilds blocks from
 * such an element's children by type name, so the two act as a save and load pair.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Cherry;

#endregion

namespace WallColumn
{
  /// <summary>
  /// 大样库
  /// </summary>
  public class QuaveroKu
  {
    /// <summary>
    /// 大样组
    /// </summary>
    public List<QuaveroE> Blocks;

    public QuaveroKu()
    {
      Blocks = new List<QuaveroE>();
    }

    /// <summary>
    /// 新增大样
    /// </summary>
    /// <param name="dy"></param>
    public void Add(QuaveroE dy)
    {
      // A block already in the list is not added again, and the re-sort is skipped too.
      if (Blocks.Contains(dy))
        return;
      Blocks.Add(dy);
      // Blocks is re-sorted by QuaveroE.Compare after every add.
      ZAN.OrderBy(Blocks, QuaveroE.Compare);

    }

    /// <summary>
    /// 移除某个大样
    /// </summary>
    /// <param name="dy"></param>
    public void Remove(QuaveroE dy)
    {
      Blocks.Remove(dy);
    }

    public void FillTreeView(TreeView tv)
    {
      tv.Nodes.Clear();

      if (Blocks.Count == 0)
        return;

      // The grouping loop below only merges neighbouring entries with equal Name, so it depends on
      // this name ordering of Blocks.
      Func<QuaveroE, QuaveroE, int> compare =
        delegate(QuaveroE d1, QuaveroE d2) { return ZAN.CompareName(d1.Name, d2.Name); };

      ZAN.OrderBy(Blocks, compare);

      var i = 0;
      while (i < Blocks.Count)
      {
        // num counts the entries right after i that share its Name; j skips i itself and stops at
        // the first different name.
        var num = 0;
        var j = i;
        while (j < Blocks.Count)
        {
          if (j == i)
          {
            j++;
            continue;
          }
          if (Blocks[j].Name == Blocks[i].Name)
            num++;
          else
            break;
          j++;
        }
        TreeNode nd;

        // A name that occurs once becomes a top-level leaf labelled with its SGao–EGao range, with
        // Tag holding the block.
        if (num == 0)
        {
          nd = new TreeNode(Blocks[i].Name + "【" + Blocks[i].SGao + "–" + Blocks[i].EGao);
          nd.Tag = Blocks[i];
          nd.SelectedImageIndex = 1;
          nd.ImageIndex = 0;
          tv.Nodes.Add(nd);
          i++;
        }
        else
        {
          // Repeated names become one parent node with num + 1 leaf children; e.g. names A, B, B,
          // C give leaf A, parent B with two children, then leaf C, and i jumps past the whole
          // run.
          var prt = new TreeNode(Blocks[i].Name);
          prt.SelectedImageIndex = 2;
          prt.ImageIndex = 2;
          for (j = 0; j <= num; j++)
          {
            nd = new TreeNode(Blocks[i + j].Name + "【" + Blocks[i + j].SGao + "–" + Blocks[i + j].EGao);
            nd.Tag = Blocks[i + j];
            nd.SelectedImageIndex = 1;
            nd.ImageIndex = 0;
            prt.Nodes.Add(nd);
          }
          i += num + 1;
          tv.Nodes.Add(prt);
        }
      }
    }

    /// <summary>
    ///   构建树状窗体
    /// </summary>
    /// <param name="tv"></param>
    /// <param name="F"></param>
    public void FillTreeView(TreeView tv, Floor F)
    {
      tv.Nodes.Clear();
      if (Blocks.Count == 0)
        return;

      // The elevation is rounded to two decimals and matched against the half-open range SGao <=
      // sg < EGao; e.g. nSY 3.004 gives 3.00, which falls in a 3–6 block but not a 0–3 block.
      var sg = (float) Math.Round(F.nSY, 2);
      List<QuaveroE> list = (from c in Blocks where (sg >= c.SGao) & (sg < c.EGao) select c).ToList();

      if (list.Count == 0)
        return;
      for (var i = 0; i < list.Count; i++)
      {
        var nd = new TreeNode(list[i].Name + "【" + list[i].SGao + "–" + list[i].EGao);
        nd.Tag = list[i];
        nd.SelectedImageIndex = 1;
        nd.ImageIndex = 0;
        tv.Nodes.Add(nd);
      }
    }

    /// <summary>
    ///   适应于该层的大样列表
    /// </summary>
    /// <param name="F"></param>
    /// <returns></returns>
    public List<QuaveroE> QuaveroES(Floor F)
    {
      // Uses the same rounded, half-open range test as FillTreeView(tv, F), and returns a new
      // empty list rather than null when nothing matches.
      var sg = (float) Math.Round(F.nSY, 2);

      if (Blocks.Count == 0)
        return new List<QuaveroE>();

      List<QuaveroE> list = (from c in Blocks where (sg >= c.SGao) & (sg < c.EGao) select c).ToList();

      if (list.Count == 0)
        return new List<QuaveroE>();
      return list;
    }

    public override string ToString()
    {
      string str2 = "计算引擎：" + Engineering.version + "，输出时间：" + DateTime.Now.ToString("yyyy年M月dd日 HH:mm:ss") + "\r\n";
      // Written as the element Engineering.Get_dy_lj_sz reads back.
      string format = "<WallColumn.QuaveroKu>\r\n{0}</WallColumn.QuaveroKu>\r\n"
        ;
      List<QuaveroE> Blocks = this.Blocks;
      // A block whose ToString returns null becomes an empty string, and empty strings are
      // dropped, so each written line is a non-empty block followed by CRLF.
      var array = Blocks.Select(p => p.ToString() ?? "").ToArray();
      var s = "";

      foreach (var s2 in array)
        if (s2 != null && s2.Length > 0)
          s = s + s2 + "\r\n";
      return String.Format(format, s);
    }

    #region 构造

    /// <summary>
    /// 依据节点初始化
    /// </summary>
    /// <param name="Node"></param>
    public QuaveroKu(XmlNode Node)
    {
      Blocks = new List<QuaveroE>();
      if (!Node.HasChildNodes)
        return;
      XmlNodeList nds = Node.ChildNodes;
      for (var i = 0; i < nds.Count; i++)
      {
        // Each child element name is resolved as a type name, ignoring case; unknown, abstract or
        // non-QuaveroE names are skipped silently. The type needs a constructor taking an XmlNode.
        Type t = Type.GetType(nds[i].Name, false, true);
        if (t != null && !t.IsAbstract && typeof(QuaveroE).IsAssignableFrom(t))
        {
          // The child node is the sole constructor argument, and blocks are added in document
          // order without the sorting Add applies.
          var tmp = (QuaveroE) Activator.CreateInstance(t, nds[i]);
          Blocks.Add(tmp);
        }
      }
    }

    #endregion
  }
}
