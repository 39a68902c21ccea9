using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Publics.Properties
{
	[CompilerGenerated]
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
	public sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance;

		public static Settings Default
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultInstance;
			}
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("http://203.0.113.10/EJService.asmx")]
		[SpecialSetting(SpecialSetting.WebServiceUrl)]
		public string Publics_Ser1_EJService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this[StringTable.GetString(20916)];
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		[DebuggerNonUserCode]
		public string path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this[StringTable.GetString(20964)];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this[StringTable.GetString(20976)] = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Settings()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Settings()
		{
			defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
		}
	}
}
