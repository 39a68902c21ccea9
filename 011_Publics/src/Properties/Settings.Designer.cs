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
		[DefaultSettingValue("http://localhost/EJService.asmx")]
		[SpecialSetting(SpecialSetting.WebServiceUrl)]
		public string Publics_Ser1_EJService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this[nameof(Publics_Ser1_EJService)];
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
				return (string)this[nameof(path)];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this[nameof(path)] = value;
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
