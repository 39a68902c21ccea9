/*
 * Holds a project's drawings and reads and writes them as one binary file. AddDrawing and both
 * open methods fill DrawingS, then fire AddDrawingEvent so a listener can refresh. SaveFile builds
 * the drawing section first, because writing the drawings fills a shared font list, and only then
 * writes the header, the font table and the drawings, in that order. The open methods read that
 * same order back, check the version field at the start of the header, and may copy a larger
 * opened file into a StartUp folder.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace BasePlate
{
    public class EProject
    {
        /// <summary>
        /// Each open assigns a new list here, so any reference kept to the old list goes stale.
        /// </summary>
        public List<Drawing> DrawingS;
        /// <summary>
        /// Invoked with no arguments after every add and after each successful open; null means
        /// nobody is listening.
        /// </summary>
        public AddDrawingEvent AddDrawingEvent;

        public EProject()
        {
            DrawingS = new List<Drawing>();
        }

        /// <summary>
        /// A null, empty or whitespace-only name counts as taken, so AddDrawing swaps it for a
        /// generated name; other names are trimmed and then matched exactly against the stored
        /// names.
        /// </summary>
        public bool ContainName(string n)
        {
            if (string.IsNullOrWhiteSpace(n))
            {
                return true;
            }

            // Trimming affects only this comparison; AddDrawing keeps and stores its own untrimmed
            // copy of the name.
            n = n.Trim();

            return DrawingS.FirstOrDefault(t => t.Name == n) != null;
        }
        public void AddDrawing(string n, IList<Snow.Entity> es)
        {
            if (ContainName(n))
            {
                // The generated name ends with the count after the add, e.g. a duplicate added
                // while three drawings exist gets the suffix 4.
                n = "图（文件名重复在前面加了汉字，不影响db内容）" + (DrawingS.Count + 1);
            }

            DrawingS.Add(new Drawing(this, n, es));

            if (AddDrawingEvent != null)
            {
                AddDrawingEvent();
            }
        }
        public void SaveFile(string path)
        {
            try
            {
                Snow.SnowFile file1 = new Snow.SnowFile();
                // Header: 20 zero bytes, whose first two OpenFile reads back as version 0, then a
                // flag of 1 saying a default color follows, then that color.
                byte[] a1 = new byte[20];
                file1.Write(a1);
                file1.WriteInt32(1);
                file1.WriteColor(Snow.Entity.DefaultColor);

                Snow.SnowFile file2 = new Snow.SnowFile();
                // Each drawing's WriteFile receives the shared fonts list, so the font count goes
                // into file1 only after every drawing has been written.
                file2.WriteInt32(DrawingS.Count);

                List<string> fonts = new List<string>();

                for (int i = 0; i < DrawingS.Count; i++)
                {
                    DrawingS[i].WriteFile(file2, fonts);
                }

                file1.WriteInt32(fonts.Count);

                for (int i = 0; i < fonts.Count; i++)
                {
                    file1.WriteString(fonts[i]);
                }

                // FileMode.Create truncates an existing file; file1 is written first so a reader
                // meets the header and fonts before the drawings.
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    file1.WriteTo(fs);
                    file2.WriteTo(fs);
                }

                file2.Close();
                file1.Close();
            }
            catch
            {
                // Any exception ends here, not only a locked file; the caller gets no signal that
                // the save failed.
                MessageBox.Show("保存失败，文件可能被占用，请更改文件名或位置重新保存", "保存失败");
            }
        }
        public void OpenFile(string path)
        {
            // Existing drawings are closed and dropped before reading starts, so if reading
            // throws, the project holds only the drawings read before the failure.
            for (int i = 0; i < DrawingS.Count; i++)
            {
                DrawingS[i].Close();
            }

            DrawingS = new List<Drawing>();

            Snow.SnowFile file1 = Snow.SnowFile.OpenFile(path);
            int ver = file1.ReadInt16();

            if (ver != 0)
            {
                throw new ArgumentException("不是版本1文件，请用1.0版打开");
            }

            // Skips the rest of the 20-byte header to reach the color flag.
            file1.Position = 20;
            int n = file1.ReadInt32();

            // A flag of 0 or less leaves the current default color unchanged.
            if (n > 0)
            {
                Snow.Entity.DefaultColor = file1.ReadColor();
            }

            int count = file1.ReadInt32();

            List<string> fonts = new List<string>();

            for (int i = 0; i < count; i++)
            {
                fonts.Add(file1.ReadString());
            }

            count = file1.ReadInt32();

            int entityCount = 0;

            for (int i = 0; i < count; i++)
            {
                Drawing d = new Drawing(this);

                // A non-null return is an error message and aborts the open with
                // ArgumentException; drawings added before it stay in the list.
                string s = d.ReadFile(file1, fonts);

                if (s != null)
                {
                    throw new ArgumentException(s);
                }

                entityCount += d.EntityS.Count;

                DrawingS.Add(d);
            }


            // Only larger files are copied: two drawings with 6 and 5 entities total 11 and get
            // copied, while a total of 10 does not.
            if (DrawingS.Count > 0 && entityCount > 10)
            {
                CopyToStartUp(path);
            }

            if (AddDrawingEvent != null)
            {
                AddDrawingEvent();
            }
        }

        /// <summary>
        /// Copies an opened file to StartUp under the program folder; a copy that fails is skipped.
        /// </summary>
        private static void CopyToStartUp(string path)
        {
            try
            {
                string path2 = Application.StartupPath + "\\StartUp";

                if (!Directory.Exists(path2))
                {
                    Directory.CreateDirectory(path2);
                }

                // The copy is named Open, then the source name without its extension, then a
                // 14-digit local timestamp and .db; a second copy made within the same second
                // overwrites the first.
                path2 = path2 + "\\Open" + Path.GetFileNameWithoutExtension(path);

                path2 = path2 + DateTime.Now.ToString("yyyyMMddHHmmss") + ".db";

                File.Copy(path, path2, true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
        /// <summary>
        /// Runs the same steps as OpenFile, including the version check and the StartUp copy.
        /// </summary>
        public void OpenFileGJ(string path)
        {
            for (int i = 0; i < DrawingS.Count; i++)
            {
                DrawingS[i].Close();
            }

            DrawingS = new List<Drawing>();

            Snow.SnowFile file1 = Snow.SnowFile.OpenFile(path);
            int ver = file1.ReadInt16();

            if (ver != 0)
            {
                throw new ArgumentException("不是版本1文件，请用1.0版打开");
            }

            file1.Position = 20;
            int n = file1.ReadInt32();

            if (n > 0)
            {
                Snow.Entity.DefaultColor = file1.ReadColor();
            }

            int count = file1.ReadInt32();

            List<string> fonts = new List<string>();

            for (int i = 0; i < count; i++)
            {
                fonts.Add(file1.ReadString());
            }

            count = file1.ReadInt32();

            int entityCount = 0;

            for (int i = 0; i < count; i++)
            {
                Drawing d = new Drawing(this);

                string s = d.ReadFile(file1, fonts);

                if (s != null)
                {
                    throw new ArgumentException(s);
                }

                entityCount += d.EntityS.Count;

                DrawingS.Add(d);
            }


            if (DrawingS.Count > 0 && entityCount > 10)
            {
                CopyToStartUp(path);
            }

            if (AddDrawingEvent != null)
            {
                AddDrawingEvent();
            }
        }
    }
}
