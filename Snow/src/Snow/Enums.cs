namespace Snow {
/// <summary>
/// Specifies zero or more features of an OpenGL server that an attribute group is designed to encapsulate.
/// </summary>
public enum AttributeMask {
	/// <summary>
	/// No attributes.
	/// </summary>
	None			= 0,
	/// <summary>
	/// current.
	/// </summary>
	Current			= 0x00000001,
	/// <summary>
	/// point.
	/// </summary>
	Point			= 0x00000002,
	/// <summary>
	/// The Line.
	/// </summary>
	Line			= 0x00000004,
	/// <summary>
	/// polygon.
	/// </summary>
	Polygon			= 0x00000008,
	/// <summary>
	/// polygonStipple.
	/// </summary>
	PolygonStipple	= 0x00000010,
	/// <summary>
	/// pixelMode.
	/// </summary>
	PixelMode		= 0x00000020,
	/// <summary>
	/// lighting.
	/// </summary>
	Lighting		= 0x00000040,
	/// <summary>
	/// fog.
	/// </summary>
	Fog				= 0x00000080,
	/// <summary>
	/// depthBuffer.
	/// </summary>
	DepthBuffer		= 0x00000100,
	/// <summary>
	/// accumBuffer.
	/// </summary>
	AccumBuffer		= 0x00000200,
	/// <summary>
	/// stencilBuffer.
	/// </summary>
	StencilBuffer	= 0x00000400,
	/// <summary>
	/// viewport.
	/// </summary>
	Viewport		= 0x00000800,
	/// <summary>
	/// transform.
	/// </summary>
	Transform		= 0x00001000,
	/// <summary>
	/// enable.
	/// </summary>
	Enable			= 0x00002000,
	/// <summary>
	/// colorBuffer.
	/// </summary>
	ColorBuffer		= 0x00004000,
	/// <summary>
	/// hint.
	/// </summary>
	Hint			= 0x00008000,
	/// <summary>
	/// eval.
	/// </summary>
	Eval			= 0x00010000,
	/// <summary>
	/// list.
	/// </summary>
	List			= 0x00020000,
	/// <summary>
	/// texture.
	/// </summary>
	Texture			= 0x00040000,
	/// <summary>
	/// scissor.
	/// </summary>
	Scissor			= 0x00080000,
	/// <summary>
	/// all.
	/// </summary>
	All				= 0x000FFFFF
}
/// <summary>
/// 初始化类型
/// </summary>
public enum GMode {
	/// <summary>
	/// 无
	/// </summary>
	None = 0,
	/// <summary>
	/// 不参与打印
	/// </summary>
	NotPrinting = 1,
	/// <summary>
	/// 非DWG     
	/// </summary>
	NotDWG = 2,
	/// <summary>
	/// 反显
	/// </summary>
	SeleFill = 4,
	/// <summary>
	/// 非可见
	/// </summary>
	NotVisual = 8,
	/// <summary>
	/// 在错误状态
	/// </summary>
	Normal = 0x10,
	/// <summary>
	/// 不打开灯光
	/// </summary>
	NotLights = 0x20,
	/// <summary>
	/// 不打开纹理
	/// </summary>
	NotTexture = 0x40,
	/// <summary>
	/// The names the other parts use: Hide keeps a drawing out of print and DWG, Default is None.
	/// </summary>
	Hide = NotPrinting | NotDWG,
	Default = None
}
/// <summary>
/// 提示状态
/// </summary>
public enum PromptStatus {
	/// <summary>
	/// 取消
	/// </summary>
	Cancel = 0,
	/// <summary>
	/// 错误
	/// </summary>
	Error = 1,
	/// <summary>
	/// 关键字
	/// </summary>
	Keyword = 2,
	/// <summary>
	/// 其他
	/// </summary>
	Modeless = 3,
	/// <summary>
	/// Values are fixed integers; callers may store or compare them as numbers, so existing values
	/// must not be renumbered.
	/// </summary>
	None = 4,
	/// <summary>
	/// 正常
	/// </summary>
	OK = 5,
	/// <summary>
	/// 其他
	/// </summary>
	Other = 6,
	/// <summary>
	/// 键盘输入
	/// </summary>
	Key = 7,
	/// <summary>
	/// The names the other parts use for OK and Keyword (typed input).
	/// </summary>
	Normal = OK, Ok = OK, Return = OK, ResultEnd = OK, ES_Value = OK,
	Keyboard = Keyword,
	ES_Keyword = Keyword
}
}
