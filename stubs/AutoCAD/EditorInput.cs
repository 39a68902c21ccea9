// Stand-in for Autodesk.AutoCAD.EditorInput: prompts answered from the user's input that the host queues.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK = 5100, Cancel = -5002, Error = -5001 }

    public class SelectionFilter
    {
        private readonly TypedValue[] values;
        public SelectionFilter(TypedValue[] values) { this.values = values; }
    }

    public class SelectedObject
    {
        public ObjectId ObjectId { get; }
        public SelectedObject(ObjectId id) { ObjectId = id; }
    }

    public class SelectionSet : IEnumerable
    {
        private readonly List<SelectedObject> items;
        internal SelectionSet(IEnumerable<ObjectId> ids) { items = ids.Select(i => new SelectedObject(i)).ToList(); }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class PromptResult
    {
        public PromptStatus Status { get; internal set; }
    }

    public class PromptSelectionResult : PromptResult
    {
        public SelectionSet Value { get; internal set; }
    }

    public class PromptPointResult : PromptResult
    {
        public Point3d Value { get; internal set; }
    }

    /// <summary>
    /// The command line. Each prompt takes the next entry of Input (what the user would pick:
    /// ObjectId[] for a selection, Point3d for a point); an empty queue is a cancel. The selection
    /// filter's entity names come from the plug-in's hidden strings, so it is kept but not applied.
    /// </summary>
    public class Editor
    {
        public Queue<object> Input { get; } = new Queue<object>();

        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection();
        public PromptSelectionResult GetSelection()
        {
            if (Input.Count == 0 || !(Input.Peek() is ObjectId[])) return new PromptSelectionResult { Status = PromptStatus.Cancel };
            var ids = (ObjectId[])Input.Dequeue();
            return ids.Length == 0 ? new PromptSelectionResult { Status = PromptStatus.Error }
                                   : new PromptSelectionResult { Status = PromptStatus.OK, Value = new SelectionSet(ids) };
        }

        public PromptPointResult GetPoint(string message)
        {
            if (Input.Count == 0 || !(Input.Peek() is Point3d)) return new PromptPointResult { Status = PromptStatus.Cancel };
            return new PromptPointResult { Status = PromptStatus.OK, Value = (Point3d)Input.Dequeue() };
        }

        /// <summary>Runs a registered command now, as typed at the command line.</summary>
        public void Command(params object[] parameter) => Utils.Run((string)parameter[0]);
    }
}
