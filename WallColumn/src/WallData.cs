/*
 * Shared static state for the open project, the selected floor and related data, with derived
 * values that read CurrentFloor and Engineering and fall back to 0 or null until they are set.
 */
#region 文件引用

using WallColumn.设置;

#endregion

namespace WallColumn
{
  public static class WallData
  {
    /// <summary>
    ///   系统设置
    /// </summary>
    public static XTsetting xtSetting = new XTsetting();

    /// <summary>
    ///   工程基本信息
    /// </summary>
    public static Engineering Engineering = null;

    /// <summary>
    ///   当前设计层信息
    /// </summary>
    public static Floor CurrentFloor = null;

    /// <summary>
    ///   设计层相关的梯级数据
    /// </summary>
    public static GuJinTaoZengData GuJinTaoZengData = null;

    /// <summary>
    ///   宝高
    /// </summary>
    public static double BaoGao
    {
      get
      {
        if (CurrentFloor == null)
          return 0;
        // SBGAO is scaled by 1000, e.g. 3.2 becomes 3200.
        return CurrentFloor.SBGAO*1000;
      }
    }

    /// <summary>
    ///   下层
    /// </summary>
    public static Floor DownFloor
    {
      get
      {
        if (Engineering == null)
          return null;
        if (CurrentFloor == null)
          return null;
        // The floors below and above are both looked up on Engineering relative to CurrentFloor.
        return Engineering.FindFloor_B(CurrentFloor);
      }
    }

    /// <summary>
    ///   上层
    /// </summary>
    public static Floor UpFloor
    {
      get
      {
        if (Engineering == null)
          return null;
        if (CurrentFloor == null)
          return null;
        return Engineering.FindFloor_T(CurrentFloor);
      }
    }
  }
}
