// Calls Publics' jobs on the AutoCAD stand-in (ToCAD) and prints what they give.
using System;
using System.IO;
using Publics;
using ToCAD;

class Program
{
    static void Main()
    {
        Acad acad = new Acad();
        GlobalSetup.bzys = "CHINESES";
        Console.WriteLine("ConnectCAD: " + acad.ConnectCAD() + ", text style " + Document.CurrentTextStyle);

        Entity t = Document.AddText("KL1(2) 300x600", new double[] { 0, 2000, 0 }, 300);
        // The text just drawn is queued as the pick that PickText takes.
        Utility.Picks.Enqueue(t);
        Console.WriteLine("PickText: " + acad.PickText("选择文字", 3) + " (colour now " + t.Color + ")");

        Document.AddLine(new double[] { 4000, 0, 0 }, new double[] { 6000, 0, 0 });
        Document.AddLine(new double[] { 0, 0, 0 }, new double[] { 3000, 0, 0 });
        // Calls take their picks from the queue in the order they ask for them, so each call's
        // input is queued just before the call.
        Utility.Picks.Enqueue(new double[] { -10, -10, 7000, 1000 });
        Console.WriteLine("PickLineLength: " + string.Join(", ", acad.PickLineLength(25, 25, 2, 300, "N", 1)));

        Utility.Picks.Enqueue(new double[] { 0, 0, 0 });
        // These two points lie 500 apart, a 3-4-5 triangle scaled by 100.
        Utility.Picks.Enqueue(new double[] { 300, 400, 0 });
        Console.WriteLine("MeasuringLength1: " + acad.MeasuringLength1("第一点", true));

        acad.AddLayer("REBAR", 1);
        Utility.Picks.Enqueue(new double[] { 7000, 3000, -10, -10 });
        Console.WriteLine("GetLayerName: " + string.Join(", ", acad.GetLayerName("LINE,TEXT", "AXIS")));

        string f = Path.Combine(Path.GetTempPath(), "publics-example.xml");
        // tjbb is set, saved, cleared and then read back, so the printed value shows whether the
        // file restored it.
        GlobalSetup.tjbb = "v2";
        GlobalSetup.SaveSetup(f);
        GlobalSetup.tjbb = "";
        GlobalSetup.ReadSetup(f);
        Console.WriteLine("GlobalSetup read back: tjbb=" + GlobalSetup.tjbb + ", bzzg=" + GlobalSetup.bzzg);

        // Lists every entity the calls above left in Document.Entities.
        foreach (Entity e in Document.Entities)
            Console.WriteLine("  drawing: " + e.ObjectName + " " + e.TextString + " layer " + e.Layer);
    }
}
