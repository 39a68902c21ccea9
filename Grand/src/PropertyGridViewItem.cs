/*
 * Builds a tree of display items from an object's public properties. The root keeps only
 * properties that are readable, writable and not marked [Browsable(false)]. It wraps each one as a
 * plain value item, a list item or a class item, and gathers items that carry a [Category] under
 * shared group nodes. No item caches a value: GetValue walks up the parent chain to the root's
 * DataObject, and SetValue writes each changed owner back up the same chain. GetRow flattens the
 * tree into display rows and descends only into children whose Fold is set, while each item's
 * converter and editor decide how its value is shown and edited as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

namespace Grand
{
    /// <summary>
    /// PropertyGridView item
    /// <para>PropertyGridView项</para>
    /// </summary>
    internal class PropertyGridViewItem
    {
        #region 成员变量
        /// <summary>
        /// Collection of subitems
        /// </summary>
        protected List<PropertyGridViewItem> Items;
        /// <summary>
        /// Item data
        /// </summary>
        internal object DataObject;
        /// <summary>
        ///  Whether it is unfolded
        /// </summary>
        internal bool Fold = false;
        /// <summary>
        /// Is it a category
        /// </summary>
        private bool isGroup = false;
        /// <summary>
        /// Superior item
        /// </summary>
        private PropertyGridViewItem parentItem;
        /// <summary>
        /// Name
        /// </summary>
        private string name;
        /// <summary>
        /// Type converter
        /// </summary>
        private TypeConverter converter;
        /// <summary>
        /// Type editor
        /// </summary>
        private UITypeEditor editor;
        #endregion
        #region 温数属性
        /// <summary>
        /// Superior item
        /// </summary>
        protected PropertyGridViewItem Parent
        {
            // Null only for the root; group nodes point at the root, and every other item points
            // at its group, its owning class item or its list.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return parentItem;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                parentItem = value;
            }
        }
        /// <summary>
        /// Name
        /// </summary>
        internal string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Type converter
        /// </summary>
        internal TypeConverter Converter
        {
            // Null means the item has no text form; the constructors clear any converter that
            // cannot convert to string.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return converter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                converter = value;
            }
        }
        /// <summary>
        /// Type editor
        /// </summary>
        internal UITypeEditor Editor
        {
            // Left null when no usable [Editor] is found; enum and bool items get an EnumEditor
            // instead.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return editor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                editor = value;
            }
        }
        /// <summary>
        /// Number of subitems
        /// </summary>
        internal int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Class items set Items to null when they have nothing to expose, so a null list
                // counts as empty here.
                if (this.Items != null)
                {
                    return this.Items.Count;
                }
                return 0;
            }
        }
        /// <summary>
        /// Subitems can be expanded
        /// </summary>
        internal bool CanFold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // False for both a null and an empty child list.
                if (this.Items != null)
                {
                    return this.Items.Count > 0;
                }
                return false;
            }
        }
        /// <summary>
        /// Is it a child item
        /// </summary>
        internal bool IsSon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // True when the item sits at least two levels below the root, for example inside a
                // group or under a class or list item; on the root it throws, because Parent is
                // null.
                return this.Parent.Parent != null;
            }
        }
        /// <summary>
        /// Is the first item of the parent item
        /// </summary>
        internal bool IsESon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.IsSon)
                {
                    // A reference comparison against the parent's first child.
                    return this.Parent.Items[0] == this;
                }
                return false;
            }
        }
        /// <summary>
        /// Editable type
        /// </summary>
        internal int EditStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.Editor != null)
                {
                    // The editor's edit style cast to int, or 0 when there is no editor.
                    return (int)this.Editor.GetEditStyle();
                }
                return 0;
            }
        }

        /// <summary>
        /// Is it a group
        /// <para>是否为组</para>
        /// </summary>
        internal bool IsGroup
        {
            // Set only for the category nodes created by the root constructor.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isGroup;
            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// Create a node
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected PropertyGridViewItem()
        {
            // Group nodes are built with this constructor, so they start with an empty child list
            // that AddC fills.
            this.Items = new List<PropertyGridViewItem>();
        }
        /// <summary>
        /// Create root node
        /// </summary>
        /// <param name="obj">Object to read attributes</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PropertyGridViewItem(object obj)
        {
            this.Items = new List<PropertyGridViewItem>();
            // Only public properties of the object's runtime type are read, so obj must not be
            // null.
            PropertyInfo[] properties = obj.GetType().GetProperties();
            DataObject = obj;
            // Traverse attributes
            List<PropertyGridViewItem> items = new List<PropertyGridViewItem>();
            // Groups created so far; AddC searches them by name.
            List<PropertyGridViewItem> categorys = new List<PropertyGridViewItem>();
            // Auxiliary method
            Func<string, PropertyGridViewItem, PropertyGridViewItem> AddC = delegate (string n, PropertyGridViewItem item)
            {
                // A linear search by name, so each category name yields exactly one group. The
                // group is returned only when it has just been created, which tells Go to add it
                // to the top-level list once; later members get null back. New groups are parented
                // to the root.
                for (int a = 0; a < categorys.Count; a++)
                {
                    if (categorys[a].Name == n)
                    {
                        categorys[a].Items.Add(item);
                        item.Parent = categorys[a];
                        return null;
                    }
                }
                PropertyGridViewItem category = new PropertyGridViewItem();
                category.Name = n;
                category.isGroup = true;
                category.Items.Add(item);
                item.Parent = category;
                category.Parent = this;
                categorys.Add(category);
                return category;
            };
            // Places an item either under its category group or directly in the top-level list,
            // keeping the order in which properties are found.
            Action<PropertyInfo, PropertyGridViewItem> Go = delegate (PropertyInfo info, PropertyGridViewItem item)
            {
                // Get the category of the object
                CategoryAttribute category = (CategoryAttribute)PropertyGridViewItem.FindAttribute(info, typeof(CategoryAttribute));
                // Has category
                if (category != null)
                {
                    // Example: A in category X, B with no category and C in X give the top-level
                    // list [X(A, C), B]. X is inserted at A's position, and C only joins it.
                    PropertyGridViewItem cate = AddC(category.Category, item);
                    if (cate != null)
                    {
                        items.Add(cate);
                        // Only the property that creates a group decides, by carrying [Expanded],
                        // whether the group starts unfolded.
                        ExpandedAttribute expanded = (ExpandedAttribute)PropertyGridViewItem.FindAttribute(info, typeof(ExpandedAttribute));
                        cate.Fold = expanded == null ? false : true;
                    }
                }
                else
                {
                    items.Add(item);
                }
            };
            for (int i = 0; i < properties.Length; i++)
            {
                // Browsable returns true for properties that are hidden, so only readable,
                // writable properties not marked [Browsable(false)] get past this test.
                if (!Browsable(properties[i]))
                {
                    TypeCode code = Type.GetTypeCode(properties[i].PropertyType);
                    // Property types whose TypeCode lies in 3..18 become plain value items; all
                    // others are tested first for IList and then for being a value or class type.
                    if (3 <= (int)code && (int)code <= 18)
                    {
                        // Items are created with the root as their parent and may then be moved
                        // under a group; their values still reach the root, because groups forward
                        // to it.
                        Go(properties[i], new PropertyGridViewAttribute(this, properties[i]));
                    }
                    else
                    {
                        Type[] interfaces = properties[i].PropertyType.GetInterfaces();
                        // Only the interfaces the property type implements are checked, and IList
                        // takes precedence over the class branch below.
                        if (interfaces.Contains<Type>(typeof(System.Collections.IList)))
                        {
                            // List item
                            Go(properties[i], new PropertyGridViewList(this, properties[i]));
                            continue;
                        }
                        // Type editor
                        if (properties[i].PropertyType.IsValueType || properties[i].PropertyType.IsClass)
                        {
                            Go(properties[i], new PropertyGridViewClass(this, properties[i]));
                            continue;
                        }
                    }
                }
            }
            // With no visible properties, the list created at the start of the constructor stays,
            // so Items is empty rather than null.
            if (items.Count > 0)
            {
                this.Items = items;
            }
        }
        #endregion
        #region 获取行
        /// <summary>
        /// Get all rows inside
        /// </summary>
        /// <param name="items">List to save</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void GetRow(List<PropertyGridViewItem> items)
        {
            // Pre-order walk: each child is appended, followed directly by its own rows if its
            // Fold is set. Example: root [G(A, B), C] gives G, A, B, C when G is folded, and G, C
            // when it is not.
            if (this.Items == null)
            {
                return;
            }
            for (int i = 0; i < this.Items.Count; i++)
            {
                items.Add(this.Items[i]);
                if (this.Items[i].Fold)
                {
                    this.Items[i].GetRow(items);
                }
            }
        }
        /// <summary>
        /// whether it is shown
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static bool Browsable(PropertyInfo p)
        {
            // According to the information of PropertyGrid, it is not visible for read-only and Type is not common
            if (!p.CanRead || !p.CanWrite)
            {
                // Returning true hides the property, despite the method's name.
                return true;
            }
            //对于Browsable进行判断
            var attri = PropertyGridViewItem.FindAttribute(p, typeof(BrowsableAttribute));
            // Properties without [Browsable] count as shown.
            if (attri != null && !(attri as BrowsableAttribute).Browsable)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region 辅助方法
        /// <summary>
        /// Find the attribute in the object
        /// </summary>
        /// <param name="info"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FindAttribute(MemberInfo info, Type t)
        {
            // Returns the first attribute of type t declared directly on the member, ignoring
            // inherited ones, or null when info is null or nothing matches.
            if (info == null)
            {
                return null;
            }
            object[] attribute = info.GetCustomAttributes(t, false);
            if (attribute.Length <= 0)
            {
                return null;
            }
            return attribute[0];
        }
        /// <summary>
        /// Find type editor
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static UITypeEditor FindEditor(PropertyInfo info)
        {
            EditorAttribute editor = (EditorAttribute)FindAttribute(info, typeof(EditorAttribute));
            // Only editors whose base type name starts with the UITypeEditor name are used. The
            // type name is cut at its first comma to drop the assembly part, and the type is
            // created from the executing assembly, so an editor type defined elsewhere yields
            // null.
            if (editor != null && editor.EditorBaseTypeName.StartsWith("System.Drawing.Design.UITypeEditor"))
            {
                string editorname = editor.EditorTypeName;
                string[] array = editorname.Split(',');
                UITypeEditor edit = (UITypeEditor)Assembly.GetExecutingAssembly().CreateInstance(array[0]);
                return edit;
            }
            return null;
        }
        #endregion
        #region Virtual or call from child item
        // Initialize his item 重新加载重置子类
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void _InitialItem()
        {
            // Lets code outside the hierarchy rebuild an item's children after its value has
            // changed; items that do not override InitialItem do nothing.
            this.InitialItem();
        }
        /// <summary>
        /// Initialize his item
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InitialItem()
        {
        }
        /// <summary>
        /// Get the value of this item
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual object GetValue()
        {
            // Items without their own storage defer to their parent, so group nodes report the
            // root's object.
            if (this.Parent != null)
            {
                return this.Parent.GetValue();
            }
            return this.DataObject;
        }
        /// <summary>
        /// Set the value of this item
        /// </summary>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void SetValue(object value)
        {
            // Writes climb to the root, which replaces DataObject with the owner passed up to it.
            if (this.Parent != null)
            {
                this.Parent.SetValue(value);
                return;
            }
            this.DataObject = value;
        }
        /// <summary>
        /// Get the string value of this item
        /// <para>获取本项的字符串值</para>
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual string GetValueString()
        {
            // Converts the current value through the converter; items without a converter that can
            // produce strings show an empty string.
            if (this.Converter != null && this.Converter.CanConvertTo(typeof(string)))
            {
                return (string)this.Converter.ConvertTo(this.GetValue(), typeof(string));
            }
            return "";
        }
        /// <summary>
        /// Set the SET VALUE of this item
        /// <para>设置本项的字符串形式</para>
        /// </summary>
        /// <param name="value">Input string 输入字符串</param>
        /// <returns>返回错误描述</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual string SetValueString(string value)
        {
            // Returns null both on success and when no converter can parse strings, in which case
            // the input is ignored. Any exception from parsing or storing yields a message naming
            // the item and the input.
            if (this.Converter != null && this.Converter.CanConvertFrom(typeof(string)))
            {
                try
                {
                    object newdata = this.Converter.ConvertFrom(value);
                    this.SetValue(newdata);
                }
                catch
                {
                    return string.Format("Failed to convert to {0} type, there is a bug in the type converter：{1}", this.Name, value);
                }
            }
            return null;
        }
        /// <summary>
        /// Get the Description of this item
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual string GetDescription()
        {
            // Base items have no description; property items read theirs from [Description].
            return "";
        }
        #endregion
    }
    /// <summary>
    /// Basic type properties (listed all properties)
    /// </summary>
    internal class PropertyGridViewAttribute : PropertyGridViewItem
    {
        #region 成员变量
        /// <summary>
        /// The reflected property this item reads and writes on its parent's current value.
        /// </summary>
        protected PropertyInfo Property;
        #endregion
        #region 构造函数
        /// <summary>
        /// Create a value
        /// </summary>
        /// <param name="converter">Type converter, if it is null, get it by default</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PropertyGridViewAttribute(PropertyGridViewItem parent, PropertyInfo property, TypeConverter converter, UITypeEditor edit)
        {
            // Shared by all property-based items; the converter is kept only if it can produce
            // strings.
            this.Parent = parent;
            this.Property = property;
            //Get the name by reading [DisplayName(" name ")]
            DisplayNameAttribute nameobj = (DisplayNameAttribute)FindAttribute(property, typeof(DisplayNameAttribute));
            // [DisplayName] overrides the property name as the row label.
            this.Name = nameobj != null ? nameobj.DisplayName : property.Name;
            this.Converter = converter;
            this.Editor = edit;
            // If it is a type not defined by UI
            if (this.Converter != null && !this.Converter.CanConvertTo(typeof(string)))
            {
                this.Converter = null;
            }
        }
        /// <summary>
        /// Create a value
        /// </summary>
        /// <param name="parent">Parent 父项</param>
        /// <param name="property"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PropertyGridViewAttribute(PropertyGridViewItem parent, PropertyInfo property) : this(parent, property, null, null)
        {
            //获取类型转换器
            TypeConverterAttribute convAttr = (TypeConverterAttribute)FindAttribute(property, typeof(TypeConverterAttribute));
            // Type.GetType resolves the name stored in [TypeConverter]; a name it cannot resolve
            // leaves the item with no converter.
            Type convType = convAttr == null ? null : Type.GetType(convAttr.ConverterTypeName);
            this.Converter = convType == null ? null : (TypeConverter)Activator.CreateInstance(convType);
            // Model transformer
            if (this.Converter == null && !this.Property.PropertyType.IsClass)
            {
                this.Converter = TypeDescriptor.GetConverter(this.Property.PropertyType);
            }
            // Find the editor
            this.Editor = PropertyGridViewItem.FindEditor(property);
            // Enums and bool are edited through EnumEditor and drop the converter, so their text
            // comes from the overridden GetValueString. Strings always use the default converter
            // and no editor, whatever [Editor] says.
            if (this.Property.PropertyType.IsEnum)
            {
                this.Editor = new EnumEditor(Property, null);
                this.Converter = null;
            }
            else if (this.Property.PropertyType == typeof(bool))
            {
                this.Editor = new EnumEditor(Property, null);
                this.Converter = null;
            }
            else if (this.Property.PropertyType == typeof(string))
            {
                this.Editor = null;
                this.Converter = TypeDescriptor.GetConverter(this.Property.PropertyType);
            }
            // An [EnumList] with at least one entry adds an EnumEditor, which receives the
            // converter, to items that can parse strings but have no editor yet.
            if (this.Editor == null && this.Converter != null && this.Converter.CanConvertFrom(typeof(string)))
            {
                EnumListAttribute enumListAttribute = (EnumListAttribute)PropertyGridViewItem.FindAttribute(property, typeof(EnumListAttribute));
                if (enumListAttribute != null && enumListAttribute.Enums.Length > 0)
                    this.Editor = new EnumEditor(this.Property, this.Converter);
            }
            // If it is a type not defined by UI
            if (this.Converter != null && !this.Converter.CanConvertTo(typeof(string)))
            {
                this.Converter = null;
            }
        }
        #endregion
        #region 虚处理
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override object GetValue()
        {
            // Read fresh from the parent's current value on every call.
            return this.Property.GetValue(this.Parent.GetValue(), null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void SetValue(object value)
        {
            // Example: root object O has a struct property P whose member M is shown. Setting M
            // fetches a boxed copy of P, sets M on that box, then P's item stores the box back
            // into O, and the root finally keeps O.
            object owner = this.Parent.GetValue();
            this.Property.SetValue(owner, value, null);
            this.Parent.SetValue(owner);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override string GetValueString()
        {
            if (this.Property.PropertyType.IsEnum)
            {
                // The value's text is matched against the enum's public fields; the
                // FieldType.IsEnum test skips the instance field that holds the underlying number.
                // Example: Red with [Description("Crimson")] shows Crimson. Text that matches no
                // field, as a combination of flags produces, falls through to the base method,
                // which returns "" because enum items have no converter.
                string enumname = "" + this.GetValue();
                FieldInfo[] fields = this.Property.PropertyType.GetFields();
                foreach (FieldInfo item in fields)
                {
                    if (item.FieldType.IsEnum && item.Name == enumname)
                    {
                        var attribute = PropertyGridViewItem.FindAttribute(item, typeof(DescriptionAttribute));
                        if (attribute != null)
                        {
                            return ((DescriptionAttribute)attribute).Description;
                        }
                        return item.Name;
                    }
                }
            }
            else if (this.Property.PropertyType == typeof(bool))
            {
                // [BooleanName] supplies custom labels; without it, bool.ToString gives True or
                // False.
                bool value = (bool)this.GetValue();
                BooleanNameAttribute boolName = (BooleanNameAttribute)PropertyGridViewItem.FindAttribute(this.Property, typeof(BooleanNameAttribute));
                if (boolName != null)
                {
                    if (!value) return boolName.FalseName;
                    else return boolName.TrueName;
                }
                else return value.ToString();
            }
            return base.GetValueString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override string GetDescription()
        {
            // Only [Description] declared on the property itself is read.
            DescriptionAttribute dttr = (DescriptionAttribute)PropertyGridViewItem.FindAttribute(this.Property, typeof(DescriptionAttribute));
            if (dttr != null)
            {
                return dttr.Description;
            }
            return "";
        }
        #endregion
    }

    /// <summary>
    /// Reference class properties
    /// </summary>
    internal class PropertyGridViewClass : PropertyGridViewAttribute
    {
        #region 构造函数
        /// <summary>
        /// Create a reference class
        /// </summary>
        /// <param name="parent">Parent</param>
        /// <param name="property">Attribute</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PropertyGridViewClass(PropertyGridViewItem parent, PropertyInfo property) : base(parent, property)
        {
            // Builds the children right away from the property's current value; the base
            // constructor has already set the name, converter and editor.
            this.InitialItem();
        }
        #endregion
        #region 虚处理

        /// <summary>
        /// Discards the old children and rebuilds them from the property type's own properties,
        /// using the same visibility test as the root. When none qualify, Items stays null and the
        /// item behaves as a leaf.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitialItem()
        {
            //Clear subitems
            this.Items = null;
            // Need to get the value and reset it every time GetValue SetValue in 1.3
            // 1.3 需要每次GetValue SetValue都获取值并重新设置
            object obj = this.Property.GetValue(this.Parent.GetValue(), null);
            List<PropertyGridViewItem> items = new List<PropertyGridViewItem>();
            PropertyInfo[] properties = this.Property.PropertyType.GetProperties();
            for (int i = 0; i < properties.Length; i++)
            {
                if (!PropertyGridViewItem.Browsable(properties[i]))
                {
                    TypeCode code = Type.GetTypeCode(properties[i].PropertyType);
                    // Enums and types whose TypeCode lies in 4..18 become value children and get
                    // the two-argument constructor's converter and editor handling.
                    if (properties[i].PropertyType.IsEnum || 4 <= (int)code && (int)code <= 18)
                    {
                        items.Add(new PropertyGridViewAttribute(this, properties[i]));
                    }
                    // Class type, only type converter class type
                    else if (properties[i].PropertyType.IsClass)
                    {
                        //获取类型转换器
                        TypeConverterAttribute convAttr = (TypeConverterAttribute)PropertyGridViewItem.FindAttribute(properties[i], typeof(TypeConverterAttribute));
                        // Class-typed members are shown only if [TypeConverter] or [Editor] gives
                        // them a text form or an editor; a converter that cannot produce strings
                        // is later dropped by the four-argument constructor.
                        Type convType = convAttr == null ? null : Type.GetType(convAttr.ConverterTypeName);
                        TypeConverter converter = convType == null ? null : (TypeConverter)Activator.CreateInstance(convType);
                        // Type editor
                        UITypeEditor edit = PropertyGridViewItem.FindEditor(properties[i]);
                        // Only those with converters and editors will be exposed as sub items
                        if (converter != null || edit != null)
                        {
                            items.Add(new PropertyGridViewAttribute(this, properties[i], converter, edit));
                        }
                    }
                }
            }
            if (items.Count > 0)
            {
                // Fold is recomputed only when children exist; otherwise its previous value is
                // left as it is.
                this.Items = items;
                // Judgment Type conversion class enabled
                this.Fold = PropertyGridViewItem.FindAttribute(this.Property, typeof(ExpandedAttribute)) == null ? false : true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Example of listed types
    /// </summary>
    internal class PropertyGridViewList : PropertyGridViewAttribute
    {
        #region 构造函数
        /// <summary>
        /// Create list
        /// </summary>
        /// <param name="parent">Parent</param>
        /// <param name="property">IList attribute</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PropertyGridViewList(PropertyGridViewItem parent, PropertyInfo property) : base(parent, property, null, null)
        {
            // Get the type converter
            TypeConverterAttribute convAttr = (TypeConverterAttribute)PropertyGridViewItem.FindAttribute(property, typeof(TypeConverterAttribute));
            // The four-argument base constructor skips the default-converter, enum and bool
            // handling, so only an explicit [TypeConverter] and [Editor] apply to a list.
            Type convType = convAttr == null ? null : Type.GetType(convAttr.ConverterTypeName);
            this.Converter = convType == null ? null : (TypeConverter)Activator.CreateInstance(convType);
            // Only has value conversion class
            if (this.Converter != null && !this.Converter.CanConvertTo(typeof(string)))
            {
                this.Converter = null;
            }
            this.Editor = PropertyGridViewItem.FindEditor(property);
            this.InitialItem();
        }
        #endregion
        #region 虚处理
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitialItem()
        {
            // Items was created by the base constructor, so it can be cleared here; each call
            // rebuilds one child per element. A null or empty list leaves no children and keeps
            // the previous Fold.
            base.Items.Clear();
            // Get IList list
            System.Collections.IList list = (System.Collections.IList)this.Property.GetValue(this.Parent.GetValue(), null);
            if (list != null && list.Count > 0)
            {
                AttributeGridViewIListAttribute gridata = (AttributeGridViewIListAttribute)PropertyGridViewItem.FindAttribute(this.Property, typeof(AttributeGridViewIListAttribute));
                for (int i = 0; i < list.Count; i++)
                {
                    // Each child refers to its element only by index, so the children have to be
                    // rebuilt whenever the list's length changes.
                    base.Items.Add(new PropertyGridViewListItem(this, list, i, gridata));
                }
                // Folded
                this.Fold = PropertyGridViewItem.FindAttribute(this.Property, typeof(ExpandedAttribute)) == null ? false : true;
            }
        }
        #endregion
    }
    /// <summary>
    /// List single item
    /// </summary>
    internal class PropertyGridViewListItem : PropertyGridViewItem
    {
        #region 成员变量
        /// <summary>
        /// Subscripts
        /// </summary>
        private int Item;
        #endregion
        #region 构造函数
        /// <summary>
        /// Create item
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="item"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PropertyGridViewListItem(PropertyGridViewItem parent, System.Collections.IList data, int item, AttributeGridViewIListAttribute nm)
        {
            this.Parent = parent;
            this.Item = item;
            // Without the attribute, the element at index 2 is named Item[2].
            this.Name = nm == null ? string.Format("Item[{0}]", item) : nm.GetItemName(data, item);
            // Judge the type of subitem
            Type type = data[item] == null ? null : data[item].GetType();
            TypeCode code = Type.GetTypeCode(type);
            // Basic type conversion
            if (4 <= (int)code && (int)code <= 18)
            {
                // The converter follows each element's runtime type, so elements of one list can
                // get different converters.
                this.Converter = TypeDescriptor.GetConverter(type);
            }
            else
            {
                // Others
                TypeConverterAttribute convAttr = (TypeConverterAttribute)PropertyGridViewItem.FindAttribute(type, typeof(TypeConverterAttribute));
                Type convType = convAttr == null ? null : Type.GetType(convAttr.ConverterTypeName);
                this.Converter = convType == null ? null : (TypeConverter)Activator.CreateInstance(convType);
            }
            // Only has value conversion class
            if (this.Converter != null && !this.Converter.CanConvertTo(typeof(string)))
            {
                this.Converter = null;
            }
        }
        #endregion
        #region Virtual Handling
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override object GetValue()
        {
            // Indexes whatever list the parent currently returns, so the stored index must still
            // be in range.
            return ((System.Collections.IList)this.Parent.GetValue())[this.Item];
        }

        /// <summary>
        /// Stores the element through the list's indexer; unlike property items, the list is not
        /// written back to its owner afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void SetValue(object value)
        {
            ((System.Collections.IList)this.Parent.GetValue())[this.Item] = value;
        }
        #endregion
    }
}
