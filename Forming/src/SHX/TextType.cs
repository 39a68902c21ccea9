using System;
using System.Collections.Generic;
using Grand;

namespace Forming.SHX
{
    /// <summary>
    /// Text metrics of the canvas: splits a text into rows and gives each character its advance,
    /// as a shape font does (a wide character one text height, any other 0.7 of it).
    /// </summary>
    public class TextType
    {
        public static TextType InsideTextType;

        public float NarrowFactor = 0.7f;

        public float WideFactor = 1f;

        internal float Advance(char c, float size)
        {
            return (c >= 0x2E80 ? WideFactor : NarrowFactor) * size;
        }

        /// <summary>
        /// One row per line of text ("\n" or "\r\n" ends a line); null for a null or empty text.
        /// </summary>
        public WORDROW[] GetWORDS(string text, float size)
        {
            if (string.IsNullOrEmpty(text)) return null;
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            var rows = new WORDROW[lines.Length];
            for (int i = 0; i < lines.Length; i++) rows[i] = new WORDROW(lines[i], size, this);
            return rows;
        }
    }

    /// <summary>
    /// One row of text: its characters, their offsets from the row start and the row width.
    /// </summary>
    public class WORDROW
    {
        public readonly string Text;
        public readonly float Size;
        internal readonly float[] Offsets;
        public readonly float Width;

        internal WORDROW(string text, float size, TextType type)
        {
            Text = text;
            Size = size;
            Offsets = new float[text.Length + 1];
            float x = 0;
            for (int i = 0; i < text.Length; i++)
            {
                Offsets[i] = x;
                x += type.Advance(text[i], size);
            }
            Offsets[text.Length] = x;
            Width = x;
        }

        /// <summary>
        /// Tests the row's box, placed at (x, y) in text space and mapped to the world by m, against
        /// box: 0 apart, 1 the row lies inside box, 2 they cross (as Boundf.Intersect).
        /// </summary>
        public int IntersectsWith(Boundf box, float x, float y, MatrixF m)
        {
            Pointf[] pts = new Pointf[] { m * new Pointf(x, y), m * new Pointf(x + Width, y),
                m * new Pointf(x + Width, y + Size), m * new Pointf(x, y + Size) };
            int[] vals = new int[3];
            for (int i = 0; i < 4; i++) vals[box.Intersect(new Segment(pts[i], pts[(i + 1) % 4]))]++;
            if (vals[2] > 0) return 2;
            if (vals[1] == 4) return 1;
            if (vals[1] > 0) return 2;
            // No edge meets the box: it is either outside the row or wholly within it.
            Pointf c = box.CorePoint;
            int side = 0;
            for (int i = 0; i < 4; i++)
            {
                int s = new Segment(pts[i], pts[(i + 1) % 4]).Position(c);
                if (s == 0) continue;
                if (side != 0 && s != side) return 0;
                side = s;
            }
            return 2;
        }
    }

    public enum KeyValue
    {
        COPY,
        PASTE,
        CUT
    }
}
