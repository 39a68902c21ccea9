/*
 * Holds program-wide settings in static fields and keeps part of them in a binary file, plus a
 * small helper that runs SQL against a local database file. SaveEssInfo writes a version byte and
 * then a fixed sequence of fields through EStream, and ReadEssInfo reads them back in the same
 * order. After reading, it rebuilds the resource folder paths from the saved custom folder, or
 * falls back to the startup folder. If saving fails, the data goes to ess2.dat and the setting is
 * switched so that a failed read tries that file once. Cal is the only code that changes the value
 * exposed by state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using System.Data;
using ToCAD;
using Earth;
using Earth.IO;
using Publics.Properties;
namespace Publics
{
  public class EssInfo
  {
    /// <summary>
    /// 单签线路名称
    /// </summary>
    public static string dqxm = "";
    /// <summary>
    /// 当前断面名称
    /// </summary>
    public static string dqsz = "";
    /// <summary>
    /// 首次设站时间
    /// </summary>
    public static float maxTime = 0f;
    public static int num = 0;
    public static string sh = "";
    public static string upInfo = "";
    public static string upVer = "";
    public static string minVer = "";
    public static string dm = "";
    public static string[] sh32 = null;
    public static string requir = "";
    public static string exeVer = "";
    public static string equal = "";
    public static string InForm = "";
    public static string eip = "";
    public static string non = "";
    public static float xtxsbl = 1f;
    /// <summary>
    /// 设置系统状态 -1，放样。0未设站 1，已设站 2，已测量 3反解  4设计图形 5反算
    /// </summary>
    static int _state = 0;
    /// <summary>
    /// Read-only from outside; the backing field changes only through Cal.
    /// </summary>
    public static int state
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return _state;
      }
    }

    /// <summary>
    /// 服务器参数
    /// </summary>
    public static Publics.FW1.EJService ser = new Publics.FW1.EJService();
    /// <summary>
    /// 服务头
    /// </summary>
    public static Publics.FW1.EHeader header = new Publics.FW1.EHeader();
    public static string EssInfoPath = "\\ess.dat";
    /// <summary>
    /// 国家库路径
    /// </summary>
    public static string gjbPath = System.Windows.Forms.Application.StartupPath + "\\软件基础资料\\图式";
    /// <summary>
    /// 规范设置路径
    /// </summary>
    public static string szPath = System.Windows.Forms.Application.StartupPath + "\\软件基础资料\\规范设置";
    public static string confPath = System.Windows.Forms.Application.StartupPath + "\\软件基础资料\\rcfg";
    /// <summary>
    /// true自定义路径，false程序目录
    /// </summary>
    public static bool zdlblj = false;
    /// <summary>
    /// 自定义路径
    /// </summary>
    public static string userPath = System.Windows.Forms.Application.StartupPath;
    /// <summary>
    /// 当前断面渲染图文件夹
    /// </summary>
    public static string dqszPath = System.Windows.Forms.Application.StartupPath + "\\软件基础资料\\规范设置\\TRACK1";
    /// <summary>
    /// CAD 中 进行外参操作的文件地址
    /// </summary>
    public static string open_path = "";
    public static float time = 0f;
    public static double update = 0.0;
    public static double recordDate = 0.0;
    public static double testDate = 0.0;
    public static string rea = "";
    public static string ful = "";
    public static string inform = "";
    public static int l = 0;
    public static int n = 0;
    public static double s = 0.0;
    public static string P_Name = "";
    public static string name1 = "";
    public static string name2 = "";
    /// <summary>
    /// 系统一些参数的保存
    /// </summary>
    /// <param name="path"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SaveEssInfo(string path)
    {
      // When the saved setting is empty, the argument is replaced by ess.dat in the startup
      // folder; otherwise the caller's path is used as given.
      if (Publics.Properties.Settings.Default.path == "") path = System.Windows.Forms.Application.StartupPath + "\\ess.dat";
      EStream stream = new EStream();
      try
      {
        // Version byte 3, followed by fields whose order must match ReadEssInfo exactly, since the
        // stream has no field names. ReadEssInfo reads the last three strings only when this byte
        // is above 2.
        stream.WriteByte((byte)3);
        stream.WriteBool(zdlblj);
        // On reading, this value is held in a local and adopted only if the folder still has the
        // expected subfolder.
        stream.WriteText2(userPath);
        stream.WriteText2(dqszPath);
        stream.WriteText2(open_path);
        stream.WriteFloat(time);
        stream.WriteDouble(update);
        stream.WriteDouble(recordDate);
        stream.WriteDouble(testDate);
        stream.WriteText2(rea);
        stream.WriteText2(ful);
        stream.WriteText2(inform);
        stream.WriteInt32(l);
        stream.WriteInt32(n);
        stream.WriteDouble(s);
        stream.WriteText2(P_Name);
        stream.WriteText2(name1);
        stream.WriteText2(name2);
        stream.SaveFile(path);
      }
      catch (Exception e)
      {
        System.Windows.Forms.MessageBox.Show(e.Message, "保存系统参数", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        // The buffer built above is written again to ess2.dat, and the setting is saved so that
        // later calls know about the backup.
        stream.SaveFile(System.Windows.Forms.Application.StartupPath + "\\ess2.dat");
        Publics.Properties.Settings.Default.path = "ess2.dat";
        Publics.Properties.Settings.Default.Save();
      }
    }
    /// <summary>
    /// 读取系统参数
    /// </summary>
    /// <param name="path"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ReadEssInfo(string path)
    {
      // The loop runs again only after a read error while the setting path is not "ess2.dat";
      // every other outcome reaches the break.
      while (true)
      {
        try
        {
          // Same substitution as in SaveEssInfo, so both methods agree on the default file.
          if (Publics.Properties.Settings.Default.path == "") path = System.Windows.Forms.Application.StartupPath + "\\ess.dat";
          // A missing file is not an error: every field keeps its current value.
          if (File.Exists(path))
          {
            EStream stream = EStream.OpenFile(path);
            // Version byte: 3 from the current SaveEssInfo; lower values mean the file lacks the
            // trailing three strings.
            int v = stream.ReadByte();
            zdlblj = stream.ReadBool();
            string userPath1 = stream.ReadText2();
            dqszPath = stream.ReadText2();
            open_path = stream.ReadText2();
            time = stream.ReadFloat();
            update = stream.ReadDouble();
            recordDate = stream.ReadDouble();
            testDate = stream.ReadDouble();
            rea = stream.ReadText2();
            ful = stream.ReadText2();
            inform = stream.ReadText2();
            l = stream.ReadInt32();
            n = stream.ReadInt32();
            s = stream.ReadDouble();
            // Example: a file whose first byte is 2 ends after s, so P_Name, name1 and name2 keep
            // their previous values instead of reading past the end.
            if (v > 2)
            {
              P_Name = stream.ReadText2();
              name1 = stream.ReadText2();
              name2 = stream.ReadText2();
            }
            // The custom folder is accepted only if it contains 软件基础资料. gjbPath then moves
            // unconditionally, while szPath and confPath move only when their own subfolders exist
            // and otherwise keep their startup-folder defaults. If the folder is rejected, the
            // flag is cleared so the block below runs.
            if (zdlblj)
            {
              if (Directory.Exists(userPath1 + "\\软件基础资料"))
              {
                userPath = userPath1;
                gjbPath = userPath + "\\软件基础资料\\图式";
                if (Directory.Exists(userPath + "\\软件基础资料\\规范设置")) szPath = userPath + "\\软件基础资料\\规范设置";
                if (Directory.Exists(userPath + "\\软件基础资料\\rcfg")) confPath = userPath + "\\软件基础资料\\rcfg";
              }
              else
                zdlblj = false;
            }
            if (!zdlblj)
            {
              // Example: "C:\\A\\软件基础资料\\规范设置\\STD\\TRACK1" splits so the third-from-last part is
              // 规范设置. The name STD is then placed under the current szPath, giving
              // szPath\\STD\\TRACK1 if that folder exists, and the default TRACK1 otherwise.
              string[] dpath = dqszPath.Split('\\');
              if (dpath.Length > 3 && dpath[dpath.Length - 3] == "规范设置")
              {
                if (Directory.Exists(szPath + "\\" + dpath[dpath.Length - 2] + "\\TRACK1"))
                  dqszPath = szPath + "\\" + dpath[dpath.Length - 2] + "\\TRACK1";
                else
                  dqszPath = System.Windows.Forms.Application.StartupPath + "\\软件基础资料\\规范设置\\TRACK1";
              }
              else
                dqszPath = System.Windows.Forms.Application.StartupPath + "\\软件基础资料\\规范设置\\TRACK1";
            }
          }
        }
        catch (Exception e)
        {
          System.Windows.Forms.MessageBox.Show(e.Message, "系统参数文件", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          // After a read error the backup ess2.dat that SaveEssInfo writes is tried once.
          if (Publics.Properties.Settings.Default.path != "ess2.dat")
          {
            // The setting is changed in memory only here and is not saved. The retry reads
            // ess2.dat, and a second failure falls through to the break.
            Publics.Properties.Settings.Default.path = "ess2.dat";
            path = System.Windows.Forms.Application.StartupPath + "\\ess2.dat";
            continue;
          }
        }
        break;
      }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Cal(string zt)
    {
      // Only text such as "3" or "-1" updates the state; null or non-numeric text leaves it
      // unchanged.
      if (zt != null)
        if (System.Text.RegularExpressions.Regex.IsMatch(zt, "^[-]?\\d+[.]?\\d*$"))
        {
          _state = int.Parse(zt);
        }
    }
  }
}
namespace Publics
{
  internal class Excel_
  {
    /// <summary>
    /// Set only in the constructor; the data source log.mdb is given without a folder.
    /// </summary>
    private string CONNECTOIN_STRING;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OleDbConnection GetConn()
    {
      // Each call returns a new, unopened connection that the caller owns.
      return new OleDbConnection(CONNECTOIN_STRING);
    }

    /// <summary>
    /// 执行SQL语句(Insert、Update、Delete)
    /// </summary>
    /// <param name="sql">sql语句</param>
    /// <returns>受影响的行数</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ExecSql(string sql)
    {
      int result = 0;
      OleDbConnection con = GetConn();
      // The connection is opened per call and closed in finally whether the statement succeeds or
      // throws; exceptions go on to the caller.
      try
      {
        con.Open();
        OleDbCommand cmd = new OleDbCommand(sql, con);
        result = cmd.ExecuteNonQuery();
      }
      catch (Exception e) { throw e; }
      finally
      {
        if (con.State != ConnectionState.Closed) { con.Close(); }
      }
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public OleDbDataReader GetReader(string sql)
    {
      OleDbDataReader result = null;
      OleDbConnection con = GetConn();

      con.Open();
      OleDbCommand cmd = new OleDbCommand(sql, con);
      // With CloseConnection, closing the returned reader also closes its connection, so the
      // caller must close or dispose the reader.
      result = cmd.ExecuteReader(CommandBehavior.CloseConnection);
      return result;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataTable GetTable(string sql)
    {
      DataSet result = new DataSet();
      OleDbConnection con = GetConn();
      OleDbDataAdapter ada = new OleDbDataAdapter(sql, con);
      // Fill opens and closes the connection itself when it is passed closed, so no explicit Open
      // or Close is needed here.
      ada.Fill(result);
      // Only the first result set of the query is returned.
      return result.Tables[0];
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object GetScal(string sql)
    {
      object result = null;
      OleDbConnection con = GetConn();
      try
      {
        con.Open();
        OleDbCommand cmd = new OleDbCommand(sql, con);
        // ExecuteScalar gives the first column of the first row, or null when the query returns no
        // rows.
        result = cmd.ExecuteScalar();
      }
      catch (Exception e)
      {
        throw e;
      }
      finally
      {
        con.Close();
      }
      return result;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Excel_()
    {
      // Uses the ACE OLEDB 12.0 provider, which must be installed for any of the methods above to
      // connect.
      CONNECTOIN_STRING = "Provider=Microsoft.ACE.OLEDB.12.0 ;Data Source=log.mdb";
    }
  }
}
