/*
 * Keeps settings in an XML document under one top-level element. It loads that document from a
 * file or starts an empty one, and saves it back to the same path. Keys are XPath-style paths
 * relative to that element: writes create missing elements along the path, while reads only look
 * them up and fall back to a caller default. Values are stored as element text and converted back
 * by enum parsing, a type converter, or a static string-taking method found by reflection. Save
 * touches the file only after a write has changed the tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Grand
{
	public class ConfigFile
	{
		private string mFileName;
		/// <summary>
		/// Set by any write that changes the tree; Save writes nothing while it is false.
		/// </summary>
		private bool IsEdit;
		private XmlDocument Doc;
		/// <summary>
		/// Settings element that all keys resolve against. It is null when the parameterless
		/// constructor was used, and then every public method throws.
		/// </summary>
		private XmlNode Root;
		public string FileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.mFileName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.mFileName = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigFile()
		{
			eubSsbdK97gmqXthiQ.eUc9bjVI2hakELayvm.i1VTZkczkLxDx();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigFile(string fileName)
		{
			eubSsbdK97gmqXthiQ.eUc9bjVI2hakELayvm.i1VTZkczkLxDx();
			try
			{
				if (File.Exists(fileName))
				{
					this.Doc = new XmlDocument();
					// With no resolver, loading does not fetch external DTDs or entities that the
					// file references.
					this.Doc.XmlResolver = null;
					this.Doc.Load(fileName);
					// Takes the first top-level node with the expected root name. If the file's
					// root element has another name, the later AppendChild throws, because a
					// document holds only one element, and the catch falls through to a fresh
					// document.
					foreach (XmlNode node in this.Doc.ChildNodes)
					{
						if (node.Name == Resources.StringTable.GetString(6076))
						{
							this.Root = node;
							break;
						}
					}
					if (this.Root == null)
					{
						this.Root = this.Doc.CreateElement(Resources.StringTable.GetString(6088));
						this.Doc.AppendChild(this.Root);
					}
					this.FileName = fileName;
					return;
				}
			}
			catch
			{
			}
			// Reached when the file is missing or loading failed. It builds an empty document with
			// a declaration and a root, and keeps fileName so that Save creates the file.
			this.Doc = new XmlDocument();
			XmlDeclaration newXmlDeclaration = this.Doc.CreateXmlDeclaration(Resources.StringTable.GetString(6100), Resources.StringTable.GetString(6110), null);
			this.Doc.AppendChild(newXmlDeclaration);
			this.Root = this.Doc.CreateElement(Resources.StringTable.GetString(6124));
			this.Doc.AppendChild(this.Root);
			this.FileName = fileName;
		}

		/// <summary>
		/// Returns the node at key, or creates every missing element along its '/'-separated
		/// segments. Example: for key "Window/Size/Width" with only &lt;Window&gt; present, it
		/// reuses Window, then creates Size under it and Width under Size. A missing key with no
		/// '/' is not created; it throws instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private XmlNode GetNode(string key)
		{
			XmlNode xmlNode = this.Root.SelectSingleNode(key);
			if (xmlNode == null)
			{
				string[] array = key.Split(new char[]
				{
				'/'
				});
				if (array.Length < 2)
				{
					throw new ArithmeticException(Resources.StringTable.GetString(6136));
				}
				xmlNode = this.Root.SelectSingleNode(array[0]);
				if (xmlNode == null)
				{
					xmlNode = this.Doc.CreateElement(array[0]);
					this.Root.AppendChild(xmlNode);
				}
				for (int i = 1; i < array.Length; i++)
				{
					XmlNode xmlNode2 = xmlNode.SelectSingleNode(array[i]);
					if (xmlNode2 == null)
					{
						xmlNode2 = this.Doc.CreateElement(array[i]);
						xmlNode.AppendChild(xmlNode2);
					}
					xmlNode = xmlNode2;
				}
			}
			return xmlNode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetValue<T>(string key, T value)
		{
			if (this.Doc == null || this.Root == null)
			{
				throw new ArithmeticException(Resources.StringTable.GetString(6162));
			}
			XmlNode node = this.GetNode(key);
			// Null, empty or whitespace text removes the element, so a later GetValue returns its
			// default. GetNode may create the element just before it is removed.
			string text = (value == null) ? null : value.ToString();
			if (string.IsNullOrWhiteSpace(text))
			{
				node.ParentNode.RemoveChild(node);
				this.IsEdit = true;
				return;
			}
			// Only a real change marks the document edited, so setting the same value again leaves
			// Save a no-op.
			if (node.InnerText != text)
			{
				node.InnerText = text;
				this.IsEdit = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetValues<T>(string key, IList<T> values)
		{
			if (this.Doc == null || this.Root == null)
			{
				throw new ArithmeticException(Resources.StringTable.GetString(6178));
			}
			// A null or empty list goes through SetValue with an empty string, which removes the
			// element.
			if (values == null || values.Count == 0)
			{
				this.SetValue<string>(key, "");
				return;
			}
			XmlNode xmlNode = this.GetNode(key);
			// RemoveAll drops the old items and any attributes, then one child element per value
			// is appended in list order. The edited flag is set even when the list is unchanged.
			xmlNode.RemoveAll();
			for (int i = 0; i < values.Count; i++)
			{
				XmlNode newChild = this.Doc.CreateElement(Resources.StringTable.GetString(6194));
				T t = values[i];
				newChild.InnerText = t.ToString();
				xmlNode.AppendChild(newChild);
			}
			this.IsEdit = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public T GetValue<T>(string key, T defaultValue)
		{
			if (this.Doc == null || this.Root == null)
			{
				throw new ArithmeticException(Resources.StringTable.GetString(6206));
			}
			// The key is an XPath expression relative to the root, and text is converted only when
			// the element exists. A conversion failure propagates rather than giving the default.
			// Example: with <Window><Width>800</Width></Window>, key "Window/Width" and T int, the
			// result is 800.
			XmlNode xmlNode = this.Root.SelectSingleNode(key);
			if (xmlNode == null)
			{
				return defaultValue;
			}
			return this.ToValue<T>(xmlNode.InnerText);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public T[] GetValues<T>(string key, T[] defaultValue)
		{
			if (this.Doc == null || this.Root == null)
			{
				throw new ArithmeticException(Resources.StringTable.GetString(6222));
			}
			XmlNode xmlNode = this.Root.SelectSingleNode(key);
			// An element with no children counts as absent. Each child's text is converted, so
			// every item must parse as T.
			if (xmlNode == null || xmlNode.ChildNodes.Count == 0)
			{
				return defaultValue;
			}
			T[] array = new T[xmlNode.ChildNodes.Count];
			for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
			{
				array[i] = this.ToValue<T>(xmlNode.ChildNodes[i].InnerText);
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private T ToValue<T>(string text)
		{
			// Tries in order: Enum.Parse for enums (by name or number), then the type's
			// TypeConverter, then two static single-string methods looked up by name. Each method
			// result is accepted only when its type is exactly T. If none succeeds, an exception
			// naming the type is thrown.
			if (typeof(T).IsEnum)
			{
				return (T)((object)Enum.Parse(typeof(T), text));
			}
			System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
			if (converter != null)
			{
				return (T)((object)converter.ConvertFrom(text));
			}
			MethodInfo method = typeof(T).GetMethod(Resources.StringTable.GetString(6238), new Type[]
				{
					typeof(string)
				});
			if (method != null && method.IsStatic)
			{
				object obj = method.Invoke(null, new object[]
					{
						text
					});
				if (obj != null && obj.GetType() == typeof(T))
				{
					return (T)((object)obj);
				}
			}
			method = typeof(T).GetMethod(Resources.StringTable.GetString(6264), new Type[]
				{
					typeof(string)
				});
			if (method != null && method.IsStatic)
			{
				object obj = method.Invoke(null, new object[]
					{
						text
					});
				if (obj != null && obj.GetType() == typeof(T))
				{
					return (T)((object)obj);
				}
			}
			throw new ArithmeticException(string.Format(Resources.StringTable.GetString(6290), typeof(T).Name));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Save()
		{
			if (this.Doc == null || this.Root == null)
			{
				throw new ArithmeticException(Resources.StringTable.GetString(6334));
			}
			// Nothing is written unless a write has changed the tree since construction.
			if (!this.IsEdit)
			{
				return;
			}
			this.Doc.Save(this.FileName);
		}
	}
}
