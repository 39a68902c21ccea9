// Stand-in for the programs that receive schedules over named pipes: serves the pipes the CADTool windows write to
// (rebarTable, textPipeal, Pipeal), or those named on its command line (JianTuP for BaseLib's rows, Roes for Grand's
// BookOutput), and prints each schedule it receives.
using System;
using System.Collections;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace CadPipePeer
{
    public static class PipePeer
    {
        public static readonly string[] Names = { "rebarTable", "textPipeal", "Pipeal" };

        /// <summary>Waits for one writer on the pipe and gives what it sent (a BinaryFormatter-serialised ArrayList).</summary>
        public static object ReceiveOne(string name)
        {
            using (NamedPipeServerStream s = new NamedPipeServerStream(name, PipeDirection.In))
            {
                s.WaitForConnection();
                return new BinaryFormatter().Deserialize(s);
            }
        }

        /// <summary>One line per row: a header string, a Hashtable's key=value pairs, or a string[] joined by '|'.</summary>
        public static string Describe(object data)
        {
            var sb = new System.Text.StringBuilder();
            foreach (object row in (IEnumerable)data)
            {
                Hashtable ht = row as Hashtable;
                if (ht != null)
                    foreach (DictionaryEntry e in ht) sb.Append(e.Key).Append('=').Append(e.Value is string[] ? string.Join(",", (string[])e.Value) : e.Value).Append("; ");
                else if (row is string[]) sb.Append(string.Join("|", (string[])row));
                else sb.Append(row);
                sb.AppendLine();
            }
            return sb.ToString();
        }

        static void Main(string[] args)
        {
            string[] names = args.Length > 0 ? args : Names;
            foreach (string name in names)
            {
                string n = name;
                new Thread(() => { while (true) Console.WriteLine("[" + n + "]\n" + Describe(ReceiveOne(n))); }).Start();
            }
            Console.WriteLine("listening on " + string.Join(", ", names));
        }
    }
}
