using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Resources;
using System.Globalization;

namespace Publics.Properties
{
	[CompilerGenerated]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new ResourceManager("Publics.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return resourceCulture;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				resourceCulture = value;
			}
		}

		internal static byte[] Hide
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (byte[])ResourceManager.GetObject(StringTable.GetString(20904), resourceCulture);
			}
		}

		internal static string All
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("All", resourceCulture);
			}
		}

		internal static string Publics_Acad_DrawPolyLine_lxz
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_DrawPolyLine_lxz", resourceCulture);
			}
		}

		internal static string Publics_Acad_DrawPolyLine_plBuild
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_DrawPolyLine_plBuild", resourceCulture);
			}
		}

		internal static string Publics_Acad_DrawPolyLine_wzmHead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_DrawPolyLine_wzmHead", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_AcDbAttributeDefinition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_AcDbAttributeDefinition", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_AcDbBlockReference
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_AcDbBlockReference", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_AcDbMText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_AcDbMText", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_AcDbPolyline
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_AcDbPolyline", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_AcDbText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_AcDbText", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtf
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtf", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtf1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtf1", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtfZl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtfZl", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_cj
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_cj", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_mkzdMm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_mkzdMm", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_szmHead_1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_szmHead_1", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_zj
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_zj", resourceCulture);
			}
		}

		internal static string Publics_Acad_GetFloorTopTteelData_zj1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_GetFloorTopTteelData_zj1", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickFloorData_AcDbBlockReference
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickFloorData_AcDbBlockReference", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickFloorData_AcDbLine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickFloorData_AcDbLine", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickFloorData_ObjectName_AcDbMText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickFloorData_ObjectName_AcDbMText", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickFloorData_ObjectName_AcDbText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickFloorData_ObjectName_AcDbText", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickFloorData_szmHead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickFloorData_szmHead", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickFloorData_txt_1_1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickFloorData_txt_1_1", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickFloorData_txt_2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickFloorData_txt_2", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickTieBeamData_gujin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickTieBeamData_gujin", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickTieBeamData_gujin_
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickTieBeamData_gujin_", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickTieBeamData_jiemian
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickTieBeamData_jiemian", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickTieBeamData_szmHead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickTieBeamData_szmHead", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickTieBeamData_xsj
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickTieBeamData_xsj", resourceCulture);
			}
		}

		internal static string Publics_Acad_PickTieBeamData_xsj_
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Acad_PickTieBeamData_xsj_", resourceCulture);
			}
		}

		internal static string Publics_Getwzm_Reg_Gj_JM_TT
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_Getwzm_Reg_Gj_JM_TT", resourceCulture);
			}
		}

		internal static string Publics_sound_jstk
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_sound_jstk", resourceCulture);
			}
		}

		internal static string Publics_sound_jsztqk
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_sound_jsztqk", resourceCulture);
			}
		}

		internal static string Publics_wzmGetHead_reg_wzmH
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("Publics_wzmGetHead_reg_wzmH", resourceCulture);
			}
		}
	}
}
