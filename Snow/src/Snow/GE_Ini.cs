using Grand;
namespace Snow {
/// <summary>
/// 实体数组
/// </summary>
public interface IEntitySet {
	/// <summary>
	/// 设置或获取实体
	/// </summary>
	Entity this[int index] {
		// Index follows list semantics, from 0 to Count - 1.
		get;set;
	}
	/// <summary>
	/// 获取数量
	/// </summary>
	int Count {
		get;
	}
	/// <summary>
	/// Add, Insert and the remove methods give the same list-style access as an ordinary indexed
	/// collection.
	/// </summary>
	void Add(Entity e);
	bool Contains(Entity e);
	/// <summary>
	/// 清除
	/// </summary>
	void Clear();
	int IndexOf(Entity e);
	void Insert(int index, Entity e);
	void Remove(Entity e);
	void RemoveAt(int index);
}
/// <summary>
/// 点的接口
/// </summary>
public interface IMeshPoint {
	Point3d GetPoint();
}
/// <summary>
/// 内容改变
/// </summary>
public interface IContentChange {
	/// <summary>
	/// sender is the object whose content changed.
	/// </summary>
	void ContentChange(object sender);
}
/// <summary>
/// 拖动
/// </summary>
public interface IDrag {
	/// <summary>
	/// v is the displacement to apply, not a target position.
	/// </summary>
	void Drag(Vector3d v);
}
/// <summary>
/// 二维多段线
/// </summary>
public interface IPolyline2D {
	/// <summary>
	/// 获取数量
	/// </summary>
	int Count {get;}
	/// <summary>
	/// 是否封闭
	/// </summary>
	bool Colsed {get;set;}
	/// <summary>
	/// 宽度
	/// </summary>
	double Width {get;set;}
	/// <summary>
	/// 设置或或取
	/// </summary>
	Point2d this[int i] {get;set;}
	/// <summary>
	/// 获取起画弧度值
	/// </summary>
	double GetBulge(int index);
	/// <summary>
	/// 设置起画弧度值
	/// </summary>
	void SetBulge(int index, double value);
}
/// <summary>
/// 一段二维直线
/// </summary>
public interface ISegment2D {
	/// <summary>
	/// 获取或设置起点
	/// </summary>
	Point2d Start {get;set;}
	/// <summary>
	/// 获取或设置终点
	/// </summary>
	Point2d End {get;set;}
}
/// <summary>
/// 文字接口
/// </summary>
public interface IText {
	/// <summary>
	/// 文字内容
	/// </summary>
	string Text {get;set;}
	/// <summary>
	/// 插入点
	/// </summary>
	Point3d Point {get;set;}
	/// <summary>
	/// 文字高度
	/// </summary>
	double Height {get;set;}
	/// <summary>
	/// 角度
	/// </summary>
	double Angle {get;set;}
	/// <summary>
	/// X方向上的比例
	/// </summary>
	double Xscale {get;set;}
	/// <summary>
	/// 对齐方式
	/// </summary>
	int Alignment {get;set;}
	/// <summary>
	/// 获取中点
	/// </summary>
	Point2d MidPoint();
}
}
