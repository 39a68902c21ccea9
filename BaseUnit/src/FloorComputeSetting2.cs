/*
 * Holds the editable default settings for the floor computation as one shared object, and its
 * properties carry Category and DisplayName attributes that property editors such as a
 * PropertyGrid use for grouping and labels. Each string setter trims its input, and each int
 * setter clamps the absolute value into a fixed range, so stored values always stay inside those
 * ranges.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BaseUnit
{
    public class FloorComputeSetting2
	{
        /// <summary>
        /// Each Description attribute gives the Chinese label for a member, so an editor that reads
        /// Description can show that text in place of the enum name.
        /// </summary>
        public enum RuleSide
		{
            [Description("标注为钢筋长")]
			All,
			[Description("标注到支座中")]
			Mid,
            [Description("标注到支座边")]
			Side
		}
		public enum RuleMiddle
		{
			[Description("标注到支座中")]
			Mid,
			[Description("标注到支座边")]
			Side
		}
		/// <summary>
		/// A static instance is created when the type is first used, and callers read and change
		/// settings through it; the field is public and not readonly, so it can also be replaced.
		/// </summary>
		public static FloorComputeSetting2 Setting = new FloorComputeSetting2();
		private bool IsEdit;
		private string bHao = "B1";
		private RuleSide mRuleSide;
		private RuleMiddle mRuleMiddle;
		/// <summary>
		/// The string is converted explicitly to the diameter-spacing type when each instance is
		/// constructed, including the shared one.
		/// </summary>
		private Grand.JB_2ZJ_JJ jJB = (Grand.JB_2ZJ_JJ)"C8@200";
		/// <summary>
		/// Rules such as anchorage, hook and lap lengths are stored as unparsed text, and this
		/// class never evaluates them.
		/// </summary>
		private string mMaoru = "W/2+25";
		private string mWg1 = "15d";
		private string mWg2 = "50";
		private string mLae1 = "150";
		private string mLae2 = "35d";
		private string mDist1 = "50";
		private string mDist2 = "50";
		private int textHeight = 200;
		private int mProtect = 50;
		private int mRound1 = 50;
		private int mRound2 = 50;
		private int mRound3 = 50;
		private int mRoundoff = 3;
		private BaseLib.JointDes mJointType = new BaseLib.JointDes();

		[Category("基本"), DisplayName("编号")]
		public string BHao
		{
			get
			{
				return this.bHao;
			}
			set
			{
				// Assigning null throws NullReferenceException from Trim, and the same holds for
				// every trimmed setter below.
				this.bHao = value.Trim();
			}
		}

		[Category("盖筋"), DisplayName("边部规则")]
		public RuleSide RSide
		{
			get
			{
				return this.mRuleSide;
			}
			set
			{
				this.mRuleSide = value;
			}
		}

		[Category("盖筋"), DisplayName("中部规则")]
		public RuleMiddle RMiddle
		{
			get
			{
				return this.mRuleMiddle;
			}
			set
			{
				this.mRuleMiddle = value;
			}
		}

		[Category("基本"), DisplayName("直径间距")]
		public Grand.JB_2ZJ_JJ JJB
		{
			get
			{
				return this.jJB;
			}
			set
			{
				this.jJB = value;
			}
		}

		[Category("底筋"), DisplayName("底筋锚入")]
		public string Maoru
		{
			get
			{
				return this.mMaoru;
			}
			set
			{
				this.mMaoru = value.Trim();
			}
		}

		[Category("盖筋"), DisplayName("支座弯钩")]
		public string PilWg
		{
			get
			{
				return this.mWg1;
			}
			set
			{
				this.mWg1 = value.Trim();
			}
		}

		[Category("盖筋"), DisplayName("板中弯钩")]
		public string MidWg
		{
			get
			{
				return this.mWg2;
			}
			set
			{
				this.mWg2 = value.Trim();
			}
		}

		[Category("盖筋"), DisplayName("保护层")]
		public int Protect
		{
			get
			{
				return this.mProtect;
			}
			set
			{
				// The value is clamped to 0..100, so -120 becomes 120 and then 100, and -30
				// becomes 30; Math.Abs throws OverflowException for int.MinValue.
				this.mProtect = Math.Max(0, Math.Min(100, Math.Abs(value)));
			}
		}

		[Category("分布筋"), DisplayName("分布筋连接")]
		public string Lae1
		{
			get
			{
				return this.mLae1;
			}
			set
			{
				this.mLae1 = value.Trim();
			}
		}

		[Category("分布筋"), DisplayName("温度筋连接")]
		public string Lae2
		{
			get
			{
				return this.mLae2;
			}
			set
			{
				this.mLae2 = value.Trim();
			}
		}

		[Category("底筋"), DisplayName("起步距")]
		public string StartDist1
		{
			get
			{
				return this.mDist1;
			}
			set
			{
				this.mDist1 = value.Trim();
			}
		}

		[Category("分布筋"), DisplayName("起步距")]
		public string StartDist2
		{
			get
			{
				return this.mDist2;
			}
			set
			{
				this.mDist2 = value.Trim();
			}
		}

		[Category("基本"), DisplayName("字高")]
		public int TextHeight
		{
			get
			{
				return this.textHeight;
			}
			set
			{
				// The text height is kept within 50..1000, so 20 becomes 50 and 5000 becomes 1000.
				this.textHeight = Math.Max(50, Math.Min(1000, Math.Abs(value)));
			}
		}

		[Category("底筋"), DisplayName("底筋取整")]
		public int Round1
		{
			get
			{
				return this.mRound1;
			}
			set
			{
				this.mRound1 = Math.Max(0, Math.Min(100, Math.Abs(value)));
			}
		}

		[Category("盖筋"), DisplayName("盖筋取整")]
		public int Round2
		{
			get
			{
				return this.mRound2;
			}
			set
			{
				this.mRound2 = Math.Max(0, Math.Min(100, Math.Abs(value)));
			}
		}

		[Category("分布筋"), DisplayName("分布筋取整")]
		public int Round3
		{
			get
			{
				return this.mRound3;
			}
			set
			{
				this.mRound3 = Math.Max(0, Math.Min(100, Math.Abs(value)));
			}
		}

		[Category("基本"), DisplayName("根数舍入")]
		public int Roundoff
		{
			get
			{
				return this.mRoundoff;
			}
			set
			{
				// The rounding digit is limited to 0..9, so 12 is stored as 9.
				this.mRoundoff = Math.Max(0, Math.Min(9, Math.Abs(value)));
			}
		}

		[Category("基本"), DisplayName("接头")]
		public BaseLib.JointDes JeTou
		{
			get
			{
				return this.mJointType;
			}
			set
			{
				// The joint object is stored without a copy or a null check.
				this.mJointType = value;
			}
		}
	}
}
