namespace Designer.Diagram
{
	/// <summary>
	/// 方向
	/// </summary>
	public enum DesignerPortDirection
	{
		/// <summary>左</summary>
		Left,

		/// <summary>上</summary>
		Top,

		/// <summary>右</summary>
		Right,

		/// <summary>下</summary>
		Bottom,

		/// <summary>A port that links either way (its link is drawn from the other end).</summary>
		Any
	}
}
