/*
 * Windows Forms user control that holds a selected object, plus private node classes that turn an
 * object's properties into a tree. NodeList.Create names a list after the object's DisplayName or
 * type name. It then adds a leaf AttrNode for each readable and writable property carrying a
 * non-empty DisplayName, or a nested list when that property's value is enumerable. Add links each
 * child to its parent list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;

namespace Grand.控件
{
    public class PropertyView : UserControl
    {
        public PropertyView()
        {
            InitializeComponent();
        }


        object selectedObject = null;

        private IContainer components = null;

        /// <summary>
        /// The setter only stores the reference and does nothing else.
        /// </summary>
        public object SelectedObject
        {
            get { return selectedObject; }
            set { selectedObject = value; }
        }

        /// <summary>
        /// Disposes the components container only on an explicit dispose, then lets the base class
        /// release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }



        private class NodeBase
        {
            /// <summary>
            /// Obj is the object the node's property belongs to; mFather is set by NodeList.Add and
            /// stays null for a root list.
            /// </summary>
            public object Obj;
            public string mName;
            public NodeBase mFather;
        }

        [DisplayName("止标高")]
        [Category("设置")]
        private class NodeList : NodeBase
        {
            List<NodeBase> Nodes;
            public NodeList()
            {
                Nodes = new List<NodeBase>();
            }

            /// <summary>
            /// Overwrites the child's parent link, so a node added to two lists keeps only the last
            /// one as parent.
            /// </summary>
            public void Add(NodeBase obj)
            {
                obj.mFather = this;
                Nodes.Add(obj);
            }


            public static NodeBase Create(object obj)
            {
                NodeList list = new NodeList();
                var objType = obj.GetType();
                string name = objType.Name;
                // A missing or empty DisplayName on the type falls back to the type's own name.
                var dn = (DisplayNameAttribute)Attribute.GetCustomAttribute(objType, typeof(DisplayNameAttribute));
                if(dn != null  &&  dn.DisplayName != "")
                {
                    name = dn.DisplayName;
                }
                list.mName = name;
                foreach(var info in obj.GetType().GetProperties())
                {
                    // Read-only or write-only properties, and those without a non-empty
                    // DisplayName, are left out of the tree.
                    if(info.CanRead && info.CanWrite)
                    {
                        var prop = (DisplayNameAttribute)Attribute.GetCustomAttribute(info,
                            typeof(DisplayNameAttribute));
                        if(prop != null  &&  prop.DisplayName != "")
                        {
                            var pt = info.PropertyType;
                            // A string property has TypeCode.String and so lands in default as a
                            // leaf even though strings are enumerable; only object-like type codes
                            // are tested for IEnumerable.
                            switch(Type.GetTypeCode(pt))
                            {
                                // Plain property types become leaf attribute nodes that keep the
                                // owner object and PropertyInfo.
                                default:
                                    // 属性
                                    var n = new AttrNode(obj, info, prop.DisplayName);
                                    list.Add(n);
                                    break;

                                case TypeCode.Empty:
                                case TypeCode.Object:
                                case TypeCode.DBNull:
                                    // An object-like property whose value is enumerable is expanded
                                    // one child per element by calling Create on each; any other
                                    // value is a leaf. An element that is null would make that call
                                    // throw.
                                    if(info.GetValue(obj) is IEnumerable objEnum)
                                    {
                                        // The wrapper list gets no name, and each element becomes
                                        // its own list named by its type through the recursive
                                        // Create; a null property value is not IEnumerable and
                                        // becomes a leaf.
                                        var node = new NodeList();
                                        foreach(var subObj in objEnum)
                                        {
                                            node.Add(Create(subObj));
                                        }
                                        list.Add(node);
                                    }
                                    else goto default;
                                    break;
                            }
                        }
                    }
                }
                return list;
            }

        }

        /// <summary>
        /// Leaf that keeps the owner object, the PropertyInfo and the display name together.
        /// </summary>
        private class AttrNode : NodeBase
        {
            PropertyInfo Info;
            public AttrNode(object obj, PropertyInfo info, string name)
            {
                Obj = obj;
                Info = info;
                mName = name;
            }
        }

    }
}
