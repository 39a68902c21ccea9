using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using Resources;
namespace AssemblyLoading {
internal class AssemblyResolver{
[MethodImpl(MethodImplOptions.NoInlining)]
private static string GetShortName(string a) {
			string text = a.Trim();
			int num = text.IndexOf(',');
			if (num >= 0) {
				text = text.Substring(0, num);
			}
			return text;
}
[MethodImpl(MethodImplOptions.NoInlining)]
private static Assembly ResolveAssembly(object sender, ResolveEventArgs args) {Hashtable hashtable = AssemblyResolver.loadedAssemblies;
Assembly result;
// The lock makes the cache check, load and Add one step, so two threads resolving the same name
// cannot both Add it; a second Add of an existing key would throw.
lock (hashtable) {
// Lookups key on the trimmed full display name, so the same name with different surrounding spaces
// maps to one cache entry.
string text = args.Name.Trim();
object obj = AssemblyResolver.loadedAssemblies[text];
if (obj == null) {
try {
string text2 = AssemblyResolver.GetShortName(text);
Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
for (int i = 0; i < assemblies.Length; i++) {
Assembly assembly = assemblies[i];
// Any assembly already in the domain whose short name matches, ignoring case, is returned before
// any bundled copy, and it is not cached.
if (assembly.GetName().Name.ToUpper() == text2.ToUpper()) {
result = assembly;
return result;
}
}
} catch {}
}
if (obj == null) {
try {
RSACryptoServiceProvider.UseMachineKeyStore = true;
string text2 = AssemblyResolver.GetShortName(text);
byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text2);
// The resource name is derived from the short name only, so every version or culture of one
// library maps to the same bundled resource.
string name = "rss_" + Convert.ToBase64String(StringTable.ComputeSha1(bytes));
Stream manifestResourceStream = typeof(AssemblyResolver).Assembly.GetManifestResourceStream(name);
if (manifestResourceStream != null) {
try {
BinaryReader binaryReader = new BinaryReader(manifestResourceStream);
binaryReader.BaseStream.Position = 0L;
byte[] array = new byte[manifestResourceStream.Length];
binaryReader.Read(array, 0, array.Length);
binaryReader.Close();
bool flag = false;
Assembly assembly2 = null;
try {
assembly2 = Assembly.Load(array);
} catch (global::System.IO.FileLoadException) {
flag = true;
} catch (global::System.BadImageFormatException) {
flag = true;
}
// The in-memory load failed with FileLoadException or BadImageFormatException, so the bytes are
// written to a per-user application data folder named after the resource and loaded from that file.
if (flag) {
string text3 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), name);
string path = Path.Combine(text3, text2 + ".dll");
// An existing file is reused only when its bytes match the bundled copy; otherwise it is rewritten.
if (!File.Exists(path) || Convert.ToBase64String(File.ReadAllBytes(path)) != Convert.ToBase64String(array)) {
Directory.CreateDirectory(Path.GetDirectoryName(path));
FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
fileStream.Write(array, 0, array.Length);
fileStream.Close();
}
assembly2 = Assembly.LoadFile(path);
AssemblyResolver.loadedAssemblies.Add(text, assembly2);
} else {
AssemblyResolver.loadedAssemblies.Add(text, assembly2);
}
result = assembly2;
return result;
} catch {}
}
} catch {}
// Any failure, or a missing resource, yields null so the runtime reports the load error itself
// instead of getting an exception from this handler.
result = null;
return result;
}
result = (Assembly)obj;
return result;}
}
[MethodImpl(MethodImplOptions.NoInlining)]
public AssemblyResolver(){}
[MethodImpl(MethodImplOptions.NoInlining)]
internal static void RegisterResolver() {
				// The handler is attached only once per process however often this is called; the
				// flag check is not locked.
				if (!AssemblyResolver.registered) {
					AssemblyResolver.registered = true;
					AppDomain currentDomain = AppDomain.CurrentDomain;
					currentDomain.AssemblyResolve += AssemblyResolver.ResolveAssembly;
				}
}
private static Hashtable loadedAssemblies = new Hashtable();
private static bool registered = false;
}}
