/*
 * Loads stroke fonts from SHX files by matching the file's header against several byte signatures
 * and handing the rest of the stream to a record reader chosen for that format. The reader is
 * given this font and stores glyphs and metrics back through its setters. Loaded fonts are cached
 * by a normalized base name. The text encoding comes from two static tables filled in the static
 * constructor: one is required for big fonts, and the other overrides the default code page of the
 * table formats. After reading, the constructor derives a scale factor and a fallback height from
 * the metrics the reader supplied.
 */
namespace ShxFonts {
	using App.StrokeFonts;
	using ShxFormats;
	using DictionaryRecords;
	using SimpleRecords;
	using BinaryRecords;
	using TextEncodings;
	using System;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using System.IO;
	using System.Collections.Generic;
	using System.Text;
	class ShxFont {
		internal static ShxFont Default;
		internal static ShxFont Fallback;
		/// <summary>
		/// Keyed by normalized base name and consulted only for the big-font format, where a
		/// missing entry stops loading.
		/// </summary>
		static readonly Dictionary<string, Encoding> registeredEncodings;
		/// <summary>
		/// Keyed by normalized base name; an entry replaces the default code page that the two
		/// table formats would otherwise use.
		/// </summary>
		static readonly Dictionary<string, Encoding> fileEncodings;
		/// <summary>
		/// Cache keyed by normalized base name, so "romans.shx" and "ROMANS.SHX" resolve to the
		/// same instance.
		/// </summary>
		static readonly Dictionary<string, ShxFont> loadedFonts;
		string fontName;
		BinaryReader reader;
		readonly ShxFormat formatKind;
		string description;
		float lineHeight;
		int ascent;
		int descent;
		int height;
		int spacing;
		int kind;
		int version;
		readonly Encoding bigFontEncoding;
		/// <summary>
		/// Two indexes over the same glyphs, filled together by AddGlyph; both stay null when the
		/// path does not exist, which GetGlyph and GetGlyphByCode check for.
		/// </summary>
		readonly StrokeGlyph[] glyphsByChar;
		readonly StrokeGlyph[] glyphsByCode;
		/// <summary>
		/// Multiplier from shape units to text height; it stays 1 when no height is known or when
		/// loading stops early.
		/// </summary>
		internal float SpacingFactor;
		internal static readonly byte[] SignatureStandard;
		internal static readonly byte[] SignatureShapes;
		internal static readonly byte[] SignatureBigFont;
		internal static readonly byte[] SignatureBigFontAlt;
		internal static readonly byte[] SignatureUnifont;
		/// <summary>
		/// Searches the startup folder, then its ShxFonts subfolder, then a shared shapes folder
		/// beside it, and takes the first hit, so fileName must include its extension. A name found
		/// nowhere returns null and is not cached, so a later call searches again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ShxFont Load(string fileName) {
			String text = NormalizeName(fileName);
			if (loadedFonts.ContainsKey(text)) {
				return loadedFonts[text];
			}
			string text2 = Application.StartupPath + @"\" + fileName;
			if (!File.Exists(text2)) {
				text2 = Application.StartupPath + @"\ShxFonts\" + fileName;
				if (!File.Exists(text2)) {
					text2 = Application.StartupPath + @"\..\Shared\Fonts\Shapes\" + fileName;
					if (!File.Exists(text2)) {
						return null;
					}
				}
			}
			ShxFont font = new ShxFont(text2);
			font.fontName = fileName;
			loadedFonts.Add(text, font);
			return font;
		}
		/// <summary>
		/// Reads the whole file during construction by detecting the format, picking an encoding
		/// and running one record reader. The stream and reader are closed when the using blocks
		/// end, so the reader field is usable only inside them. A missing path returns at once and
		/// leaves the glyph tables null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		ShxFont(string path) {
			SpacingFactor = 1f;
			if (!File.Exists(path)) {
				return;
			}
			// Allocated before reading so AddGlyph can store into them while the record reader
			// runs.
			glyphsByChar = new StrokeGlyph[65535];
			glyphsByCode = new StrokeGlyph[65535];
			// Normalized base name, used as the big-font registry key and for the per-font
			// overrides below.
			string text = NormalizeName(path);
			using (Stream stream = File.OpenRead(path)) {
				TableRecordReader recordReader;
				using (reader = new BinaryReader(stream)) {
					// On a match DetectFormat leaves the stream just past the signature, so the
					// record reader starts at the data that follows it.
					formatKind = DetectFormat();
					switch (formatKind) {
					case ShxFormat.Plain:
						// Uses the encoding registered for this base name if there is one,
						// otherwise the given default code page.
						recordReader = new TableRecordReader(reader, GetFileEncoding(path, CodePage.OemUS), this);
						break;
					case ShxFormat.Unicode:
						recordReader = new TableRecordReader(reader, GetFileEncoding(path, CodePage.Win1252), this);
						break;
					case ShxFormat.BigFont:
						// The key is already normalized here, which matters because
						// GetRegisteredEncoding does not normalize.
						bigFontEncoding = GetRegisteredEncoding(text);
						if (bigFontEncoding == null) {
							// Without a registered encoding the font stays empty: no records are
							// read, and this return also skips the scaling below, so SpacingFactor
							// keeps its value of 1.
							return;
						}
						recordReader = new DictionaryRecordReader(reader, bigFontEncoding, this);
						break;
					case ShxFormat.UnicodeBin:
						recordReader = new SimpleRecordReader(reader, System.Text.Encoding.UTF8, this);
						break;
					default:
						throw new System.IO.IOException("Unknown SHX file: " + path);
					}
					recordReader.Read();
				}
			}
			// Shape units are scaled to the text height by the font's line height (the "above"
			// value of its header), or by the character height a big font gives instead, so a
			// glyph as tall as that is drawn as tall as the text.
			float unitHeight = lineHeight > 0f ? lineHeight : height;
			// For example, a lineHeight of 21 gives 1/21. When lineHeight and height are both 0,
			// the factor stays 1.
			if (unitHeight > 0f) {
				SpacingFactor = 1f / unitHeight;
			}
			// hack for bad fonts
			if (text == "CITYB_") {
				SpacingFactor = 1f / 26f;
			} else if (text == "NA_IVD_") {
				SpacingFactor = 1f / 130f;
			} else if (text == "DOT_AND_O") {
				SpacingFactor = 1f / 8f;
			} else if (text == "ARCHIT2") {
				SpacingFactor = 1f / 100f;
			}
			// hack for some bad fonts
			else if (text == "EXTRUSIO") {
				SpacingFactor = 1f / 130f;
			}
			// hack for some bad fonts
			else if (text == "NA_BRN_F") {
				SpacingFactor = 1f / 130f;
			}
			// A reader that never set a height leaves it to be derived from ascent plus the
			// truncated line height; for example, ascent 4 and lineHeight 21.0 give 23.
			if (height == 0) {
				height = ascent + (int)lineHeight;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal string FontName() {
			return fontName;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal string Description() {
			return description;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int Height() {
			return height;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int Spacing() {
			return spacing;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float LineHeight() {
			return lineHeight;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int Ascent() {
			return ascent;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ShxFormat FormatKind() {
			return formatKind;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Encoding FontEncoding() {
			return bigFontEncoding;
		}
		/// <summary>
		/// Returns null both for a font whose file was missing and for a character that no glyph
		/// was added for.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StrokeGlyph GetGlyph(char character) {
			if (glyphsByChar == null) {
				return null;
			}
			return glyphsByChar[(int)character];
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StrokeGlyph GetGlyphByCode(ushort code) {
			if (glyphsByCode == null) {
				return null;
			}
			return glyphsByCode[(int)code];
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ushort? ParseCode(string text) {
			return null;
		}
		/// <summary>
		/// The key is the normalized base name. Dictionary.Add throws on a name already present, so
		/// each base name can be registered only once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RegisterEncoding(string fileName, Encoding encoding) {
			String text = NormalizeName(fileName);
			lock (registeredEncodings) {
				registeredEncodings.Add(text, encoding);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RegisterFileEncoding(string fileName, Encoding encoding) {
			String text = NormalizeName(fileName);
			lock (fileEncodings) {
				fileEncodings.Add(text, encoding);
			}
		}
		/// <summary>
		/// Writes both indexes. A later glyph with the same character or the same code replaces the
		/// earlier entry in that index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddGlyph(StrokeGlyph glyph) {
			glyphsByChar[(int)glyph.Character] = glyph;
			glyphsByCode[(int)glyph.Code] = glyph;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetDescription(string value) {
			description = value;
		}
		/// <summary>
		/// Only the first nonzero value sticks: SetLineHeight(0) then SetLineHeight(21) gives 21,
		/// but 21 then 30 keeps 21.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetLineHeight(int value) {
			if (lineHeight == 0f) {
				lineHeight = (float)value;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetAscent(int value) {
			ascent = value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetDescent(int value) {
			descent = value;
		}
		/// <summary>
		/// Same first-nonzero rule as SetLineHeight, so the constructor's fallback applies only
		/// when every call passed 0 or none was made.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetHeight(int value) {
			if (height == 0) {
				height = value;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetSpacing(int value) {
			spacing = value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetKind(int value) {
			kind = value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetVersion(int value) {
			version = value;
		}
		/// <summary>
		/// Looks the name up as given, without normalizing it, so callers must pass a normalized
		/// base name; returns null when it is absent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Encoding GetRegisteredEncoding(string name) {
			Encoding encoding;
			lock (registeredEncodings) {
				registeredEncodings.TryGetValue(name, out encoding);
			}
			return encoding;
		}
		/// <summary>
		/// Normalizes the name first and falls back to the default code page; Encoding.GetEncoding
		/// throws if that code page is not available.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Encoding GetFileEncoding(string fileName, CodePage defaultCodePage) {
			String text = NormalizeName(fileName);
			Encoding encoding;
			lock (fileEncodings) {
				if (!fileEncodings.TryGetValue(text, out encoding)) {
					encoding = Encoding.GetEncoding((int)defaultCodePage);
				}
			}
			return encoding;
		}
		/// <summary>
		/// Tests each signature from the start of the stream, rewinding before each test because a
		/// failed comparison has already consumed bytes. Both big-font signatures map to the same
		/// format, and when none matches the method throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		ShxFormat DetectFormat() {
			reader.BaseStream.Position = 0L;
			if (MatchesSignature(SignatureStandard)) {
				return ShxFormat.Plain;
			}
			reader.BaseStream.Position = 0L;
			if (MatchesSignature(SignatureShapes)) {
				return ShxFormat.Unicode;
			}
			reader.BaseStream.Position = 0L;
			if (MatchesSignature(SignatureBigFont)) {
				return ShxFormat.BigFont;
			}
			reader.BaseStream.Position = 0L;
			if (MatchesSignature(SignatureBigFontAlt)) {
				return ShxFormat.BigFont;
			}
			reader.BaseStream.Position = 0L;
			if (MatchesSignature(SignatureUnifont)) {
				return ShxFormat.UnicodeBin;
			}
			reader.BaseStream.Position = 0L;
			throw new IOException("Unknown SHX file: " + fontName);
		}
		/// <summary>
		/// Stops at the first differing byte. BinaryReader.ReadByte throws EndOfStreamException
		/// when the stream ends before the signature does.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool MatchesSignature(byte[] signature) {
			for (int i = 0; i < signature.Length; i++) {
				if (reader.ReadByte() != signature[i]) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Drops everything up to the last slash of either kind and everything from the first dot,
		/// then uppercases. For example, "C:\Fonts\Romans.v2.shx" becomes "ROMANS", and a name with
		/// no slash or dot is only uppercased.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static string NormalizeName(string name) {
			int num = name.LastIndexOf('\\');
			int num2 = name.LastIndexOf('/');
			int num3 = Math.Max(num, num2);
			if (num3 >= 0) {
				name = name.Substring(num3 + 1);
			}
			int num4 = name.IndexOf('.');
			if (num4 >= 0) {
				name = name.Substring(0, num4);
			}
			return name.ToUpperInvariant();
		}
		/// <summary>
		/// Builds the signature tables and fills both encoding tables. Names passed to
		/// RegisterEncoding can load as big fonts; names passed to RegisterFileEncoding only change
		/// the code page of the table formats.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static ShxFont() {
			registeredEncodings = new Dictionary<string, Encoding>();
			fileEncodings = new Dictionary<string, Encoding>();
			loadedFonts = new Dictionary<string, ShxFont>();
			SignatureStandard = new byte[24] {
				65,
				117,
				116,
				111,
				67,
				65,
				68,
				45,
				56,
				54,
				32,
				115,
				104,
				97,
				112,
				101,
				115,
				32,
				49,
				46,
				48,
				13,
				10,
				26
			};
			SignatureShapes = new byte[24] {
				65,
				117,
				116,
				111,
				67,
				65,
				68,
				45,
				56,
				54,
				32,
				115,
				104,
				97,
				112,
				101,
				115,
				32,
				49,
				46,
				49,
				13,
				10,
				26
			};
			SignatureBigFont = new byte[27] {
				65,
				117,
				116,
				111,
				67,
				65,
				68,
				45,
				56,
				54,
				32,
				98,
				105,
				103,
				102,
				111,
				110,
				116,
				32,
				49,
				46,
				48,
				13,
				10,
				26,
				8,
				0
			};
			SignatureBigFontAlt = new byte[27] {
				65,
				117,
				116,
				111,
				67,
				65,
				68,
				45,
				56,
				54,
				32,
				98,
				105,
				103,
				102,
				111,
				110,
				116,
				32,
				49,
				46,
				48,
				13,
				10,
				26,
				0,
				0
			};
			SignatureUnifont = new byte[25] {
				65,
				117,
				116,
				111,
				67,
				65,
				68,
				45,
				56,
				54,
				32,
				117,
				110,
				105,
				102,
				111,
				110,
				116,
				32,
				49,
				46,
				48,
				13,
				10,
				26
			};
			// Each group has its own try, so an unavailable code page or a duplicate name skips
			// only the rest of that group, and the exception is written to the console.
			try {
				
				Encoding encoding = System.Text.Encoding.GetEncoding(932);
				RegisterEncoding("BIGFONT.SHX", encoding);
				RegisterEncoding("HZFANGSO.SHX", encoding);
				RegisterEncoding("PALATINO.SHX", encoding);
			} catch (System.Exception e) {
		        Console.WriteLine(e);
		    }
			try {
				RegisterEncoding("FSCHINESE.SHX", System.Text.Encoding.GetEncoding(950));
			} catch (System.Exception e) {
		        Console.WriteLine(e);
		    }
			try {
				RegisterEncoding("BIGFONT_936.SHX", System.Text.Encoding.GetEncoding(936));
				RegisterEncoding("UNIHAN2.SHX", System.Text.Encoding.GetEncoding(936));
				RegisterEncoding("CHINESET_936.SHX", System.Text.Encoding.GetEncoding(936));
				RegisterEncoding("CHINESES_936.SHX", System.Text.Encoding.GetEncoding(936));
				RegisterEncoding("GBCBIG.SHX", System.Text.Encoding.GetEncoding(936));
			} catch (System.Exception e) {
		        Console.WriteLine(e);
		    }
			try {
				Encoding encoding = System.Text.Encoding.GetEncoding(949);
				RegisterEncoding("KOREAN_949.SHX", encoding);
				RegisterEncoding("FONT_949.SHX", encoding);
				RegisterEncoding("HANTXTN.SHX", encoding);
				RegisterEncoding("GOTHICE.SHX", encoding);
			} catch (System.Exception e) {
		        Console.WriteLine(e);
		    }
			try {
				Encoding encoding = System.Text.Encoding.GetEncoding(437);
				RegisterFileEncoding("TXT.SHX", encoding);
				RegisterFileEncoding("BIGFONT_ANNO.SHX", encoding);
				RegisterFileEncoding("BQ.SHX", encoding);
				RegisterFileEncoding("BQ_GOTHIC.SHX", encoding);
				RegisterFileEncoding("DAT.SHX", encoding);
				RegisterFileEncoding("EXTRUSIO.SHX", encoding);
				RegisterFileEncoding("FIXHCH1.SHX", encoding);
				RegisterFileEncoding("FIXHEIT.SHX", encoding);
				RegisterFileEncoding("FIXHEITA.SHX", encoding);
				RegisterFileEncoding("FUTURA.SHX", encoding);
				RegisterFileEncoding("FUTURA_M.SHX", encoding);
				RegisterFileEncoding("GENIUS.SHX", encoding);
				RegisterFileEncoding("MARRKER.SHX", encoding);
				RegisterFileEncoding("NA_BOLD.SHX", encoding);
				RegisterFileEncoding("NA_BOLDI.SHX", encoding);
				RegisterFileEncoding("NA_EUPHEMI.SHX", encoding);
				RegisterFileEncoding("NA_GOTHIC.SHX", encoding);
				RegisterFileEncoding("NA_GOTHIC_.SHX", encoding);
				RegisterFileEncoding("NA_HANDWR.SHX", encoding);
				RegisterFileEncoding("NA_RNDSAN_.SHX", encoding);
				RegisterFileEncoding("NA_SANS_M.SHX", encoding);
				RegisterFileEncoding("PSAPBOLD.SHX", encoding);
				RegisterFileEncoding("PSAPLTLC.SHX", encoding);
				RegisterFileEncoding("TUB--O.SHX", encoding);
				RegisterFileEncoding("TXTH.SHX", encoding);
				RegisterFileEncoding("TXT_IT.SHX", encoding);
				RegisterFileEncoding("ROMAN_X.SHX", encoding);
				// Names read from the resource string table are normalized like the literal ones.
				// If one of them fails, the names after it in this group are skipped.
				RegisterFileEncoding(Resources.StringTable.GetString(2200), encoding);
				RegisterFileEncoding(Resources.StringTable.GetString(2216), encoding);
				RegisterFileEncoding(Resources.StringTable.GetString(2234), encoding);
				RegisterFileEncoding(Resources.StringTable.GetString(2252), encoding);
				RegisterFileEncoding(Resources.StringTable.GetString(2262), encoding);
			} catch (System.Exception e) {
		        Console.WriteLine(e);
		    }
			try {
				RegisterFileEncoding("ISOCP.SHX", System.Text.Encoding.GetEncoding(1251));
			} catch (System.Exception e) {
		        Console.WriteLine(e);
		    }
		}
	}
}
