/*
 * Resolves assemblies the runtime cannot find. It first returns an assembly already loaded in the
 * current domain whose short name matches, ignoring case. Failing that, it loads one from a
 * manifest resource embedded in this assembly. Install must run before any lookup it should serve,
 * and it hooks the AssemblyResolve event only once. Assemblies loaded from resources are cached by
 * their trimmed full name in a shared table that a lock guards.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Resources;

namespace Bridge.AssemblyLoading
{
	internal class EmbeddedAssemblyResolver
	{
		/// <summary>
		/// Maps each trimmed full requested name to its Assembly; only assemblies loaded from
		/// resources are added here.
		/// </summary>
		private static Hashtable loadedAssemblies = new Hashtable();

		/// <summary>
		/// Stops the handler from being attached twice; the check itself is not locked.
		/// </summary>
		private static bool installed = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Install()
		{
			if (!installed)
			{
				installed = true;
				AppDomain currentDomain = AppDomain.CurrentDomain;
				currentDomain.AssemblyResolve += OnAssemblyResolve;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Locking the cache makes concurrent resolve requests run one at a time, so the
			// check-then-add below cannot race.
			lock (loadedAssemblies)
			{
				string fullName = args.Name.Trim();
				object cached = loadedAssemblies[fullName];
				if (cached != null)
				{
					return (Assembly)cached;
				}
				try
				{
					string shortName = GetShortName(fullName);
					Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
					foreach (Assembly loaded in assemblies)
					{
						if (loaded.GetName().Name.ToUpper() == shortName.ToUpper())
						{
							return loaded;
						}
					}
				}
				catch
				{
				}
				try
				{
					RSACryptoServiceProvider.UseMachineKeyStore = true;
					string assemblyName = GetShortName(fullName);
					byte[] bytes = Encoding.Unicode.GetBytes(assemblyName);
					// The resource name is a fixed prefix followed by the Base64 form of the
					// transformed UTF-16 bytes of the short name.
					string resourceName = StringTable.GetString(10534) + Convert.ToBase64String(StringTable.TransformResourceNameBytes(bytes));
					Stream stream = typeof(EmbeddedAssemblyResolver).Assembly.GetManifestResourceStream(resourceName);
					// A missing resource falls through to the final null, so resolution fails for
					// this handler.
					if (stream != null)
					{
						try
						{
							BinaryReader binaryReader = new BinaryReader(stream);
							binaryReader.BaseStream.Position = 0L;
							byte[] buffer = new byte[stream.Length];
							binaryReader.Read(buffer, 0, buffer.Length);
							binaryReader.Close();
							bool loadFailed = false;
							Assembly assembly = null;
							try
							{
								assembly = Assembly.Load(buffer);
							}
							catch (FileLoadException)
							{
								loadFailed = true;
							}
							catch (BadImageFormatException)
							{
								loadFailed = true;
							}
							// When loading from bytes fails, the bytes go to a file under the per-user
							// application data folder and load from there; an existing file is reused
							// only when its bytes match, else rewritten.
							if (loadFailed)
							{
								string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), resourceName);
								string filePath = Path.Combine(directory, assemblyName + StringTable.GetString(10566));
								if (!File.Exists(filePath) || Convert.ToBase64String(File.ReadAllBytes(filePath)) != Convert.ToBase64String(buffer))
								{
									Directory.CreateDirectory(Path.GetDirectoryName(filePath));
									FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
									fileStream.Write(buffer, 0, buffer.Length);
									fileStream.Close();
								}
								assembly = Assembly.LoadFile(filePath);
								loadedAssemblies.Add(fullName, assembly);
							}
							else
							{
								loadedAssemblies.Add(fullName, assembly);
							}
							// Any exception while reading, writing or loading is swallowed, which
							// leaves null as the result.
							return assembly;
						}
						catch
						{
						}
					}
				}
				catch
				{
				}
			}
			// Returning null tells the runtime that this handler could not resolve the name.
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetShortName(string name)
		{
			string text = name.Trim();
			int num = text.IndexOf(',');
			if (num >= 0)
			{
				text = text.Substring(0, num);
			}
			return text;
		}
	}
}
