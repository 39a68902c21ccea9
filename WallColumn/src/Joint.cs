/*
 * Holds a vertical-bar joint as a type plus a length, writes it as "type;length" text and rebuilds
 * it from text through an implicit string conversion; 套筒 and 对焊 joints count as isC and get length
 * 0 from the two-argument constructor.
 */
using System;
using Enchor;
using Cherry;

namespace WallColumn
{
	/// <summary>
	/// 竖筋节点类
	/// </summary>
	public struct Joint
	{
		public JointType Type;
		private int length;
		/// <summary>
		/// 节点类
		/// </summary>
		/// <param name="t">节点类型</param>
		/// <param name="l">节点长度</param>
		public Joint(JointType t,int l)
		{
			Type=t;
			length=l.goInt10();
			// Assigned through the property after length is set, so the isC types end with length
			// 0 whatever l was.
			if(Type==JointType.套筒||Type==JointType.对焊) Length=0;
		}
		/// <summary>
		/// 节点类
		/// </summary>
		/// <param name="t">节点类型</param>
		public Joint(JointType t)
		{
			Type=t;
			length=0;
		}
		/// <summary>
		/// 节点长度
		/// </summary>
		/// <value>int</value>
		public int Length
		{
			get {return length; }
			set{
				length =value.goInt10();
			}
		}
		public bool isC{get {return Type==JointType.对焊||Type==JointType.套筒; }}
		public override string ToString()
		{
			return ((int)Type).ToString()+";"+Length.ToString();
		}
		public static implicit operator Joint(string s)
		{
			if(s==null||s=="") return new Joint();
			double[] d = s.StrToArr<double>();
			// Exactly two parsed numbers give the type code and the length; any other count falls
			// back to 搭接 with length 0.
			if(d.Length==2) return new Joint((JointType)(int)(d[0]),(int)(d[1]));
			return new Joint(JointType.搭接,0);
		}
		public static string GetName(JointType j)
		{
			switch(j)
			{
				case JointType.套筒: return "套筒";
				case JointType.对焊: return "对焊";
				case JointType.单焊: return "单焊";
				case JointType.双焊: return "双焊";
				default: return "搭接";
			}
		}
	}
}
