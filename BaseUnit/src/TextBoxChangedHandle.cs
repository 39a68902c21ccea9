namespace BaseUnit
{      
	/// <summary>
	/// TextBoxChanged 事件处理程序参数
	/// </summary>
	public delegate void TextBoxChangedHandle(object sender,Mo_MovePointEventArgs e);
}
