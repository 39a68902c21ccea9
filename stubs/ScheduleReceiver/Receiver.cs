// Stand-in for the schedule program that receives the main program's cutting lists: serves the pipes
// "JianTuP" (BaseLib's JianTu.WriteArrayList: the rows of OutLiaoBiaoTool and the wall schedule) and
// "Roes" (Grand's BookOutput.SendOut), and prints each list of rows it gets.
using System;
using System.Collections;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace ScheduleReceiver
{
    public static class Receiver
    {
        public static readonly string[] Names = { "JianTuP", "Roes" };

        /// <summary>Waits for one writer on the pipe and gives what it sent (a BinaryFormatter-serialised list).</summary>
        public static object ReceiveOne(string name)
        {
            using (NamedPipeServerStream s = new NamedPipeServerStream(name, PipeDirection.In))
            {
                s.WaitForConnection();
                return new BinaryFormatter().Deserialize(s);
            }
        }

        /// <summary>One line per row: a string[] joined by '|', a Hashtable's key=value pairs, or the item's text.</summary>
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

        static void Main()
        {
            foreach (string name in Names)
            {
                string n = name;
                new Thread(() => { while (true) Console.WriteLine("[" + n + "]\n" + Describe(ReceiveOne(n))); }).Start();
            }
            Console.WriteLine("listening on " + string.Join(", ", Names));
        }
    }
}
