/*
 * Defines a cloneable color-and-opacity contract for PropertyGrid properties. Opacity is a byte,
 * so it ranges from 0 to 255.
 */
using System;
using System.Drawing;


namespace Designer.Widget.PropertyGrid
{
    /// <summary>
    /// PropertyGridプロパティの色変更インターフェイス
    /// </summary>
    public interface IPropertyColor : ICloneable
    {
	    /// 色
		Color Color
		{
			get;set;
		}

	    /// 不透過率
		byte Opacity
		{
			get;set;
        }
    }
}
