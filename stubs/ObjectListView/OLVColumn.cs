// Stands in for the ObjectListView list control (BrightIdeasSoftware): a small stand-in written from
// its callers. This file: columns, list items, delegates, event args, filter, editor registry.
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public delegate object AspectGetterDelegate(object rowObject);

    public delegate void AspectPutterDelegate(object rowObject, object newValue);

    public delegate string AspectToStringConverterDelegate(object value);

    /// <summary>
    /// A column of an ObjectListView. Its cell values come from AspectGetter, or else from the
    /// field or property named by AspectName.
    /// </summary>
    public class OLVColumn : ColumnHeader
    {
        public enum ButtonSizingMode
        {
            FitToCell,
            CellBounds
        }

        private Type dataType;

        public AspectGetterDelegate AspectGetter { get; set; }
        public AspectPutterDelegate AspectPutter { get; set; }
        public string AspectName { get; set; }
        public AspectToStringConverterDelegate AspectToStringConverter { get; set; }
        public bool IsEditable { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public bool AutoCompleteEditor { get; set; } = true;
        public bool Sortable { get; set; } = true;
        public int MinimumWidth { get; set; } = -1;
        public int MaximumWidth { get; set; } = -1;
        public HorizontalAlignment? HeaderTextAlign { get; set; }
        public HeaderFormatStyle HeaderFormatStyle { get; set; }
        public BaseRenderer Renderer { get; set; }
        public bool IsButton { get; set; }
        public ButtonSizingMode ButtonSizing { get; set; }

        /// <summary>
        /// The type of the column's values. Unless set, it is the type of the first value in the
        /// list that is not text, or string when there are only texts.
        /// </summary>
        public Type DataType
        {
            get
            {
                if (dataType != null || ListView is not ObjectListView olv)
                    return dataType;

                Type found = null;
                foreach (var model in olv.Objects)
                {
                    var value = GetValue(model);
                    if (value is string)
                        found = typeof(string);
                    else if (value != null)
                        return value.GetType();
                }
                return found;
            }
            set => dataType = value;
        }

        public object GetValue(object model)
        {
            if (model == null)
                return null;
            if (AspectGetter != null)
                return AspectGetter(model);

            var member = FindMember(model);
            return member switch
            {
                PropertyInfo property => property.GetValue(model, null),
                FieldInfo field => field.GetValue(model),
                _ => null
            };
        }

        public string GetStringValue(object model)
        {
            var value = GetValue(model);
            if (AspectToStringConverter != null)
                return AspectToStringConverter(value) ?? string.Empty;
            return value?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Stores an edited value through AspectPutter, or else into the AspectName member. Text
        /// for a member is converted to the member's type; false when it cannot be converted.
        /// </summary>
        internal bool PutValue(object model, object value, bool isText)
        {
            if (isText && dataType != null && !TryConvert((string)value, dataType, out value))
                return false;

            if (AspectPutter != null)
            {
                AspectPutter(model, value);
                return true;
            }

            var member = FindMember(model);
            var memberType = (member as PropertyInfo)?.PropertyType ?? (member as FieldInfo)?.FieldType;
            if (memberType == null || isText && !TryConvert((string)value, memberType, out value))
                return false;

            if (member is PropertyInfo p)
                p.SetValue(model, value, null);
            else
                ((FieldInfo)member).SetValue(model, value);
            return true;
        }

        private MemberInfo FindMember(object model)
        {
            if (string.IsNullOrEmpty(AspectName))
                return null;

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var type = model.GetType();
            return (MemberInfo)type.GetProperty(AspectName, flags) ?? type.GetField(AspectName, flags);
        }

        private static bool TryConvert(string text, Type type, out object result)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            result = text;
            if (type == typeof(string) || type == typeof(object))
                return true;

            // An emptied cell gives the type's default, so a cleared count becomes 0.
            if (string.IsNullOrWhiteSpace(text))
            {
                result = type.IsValueType ? Activator.CreateInstance(type) : null;
                return true;
            }

            foreach (var culture in new[] { CultureInfo.CurrentCulture, CultureInfo.InvariantCulture })
            {
                try
                {
                    result = type.IsEnum ? Enum.Parse(type, text.Trim(), true) : Convert.ChangeType(text.Trim(), type, culture);
                    return true;
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
                {
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A row of an ObjectListView, showing one model object.
    /// </summary>
    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
            UseItemStyleForSubItems = false;
        }

        public object RowObject { get; }
    }

    public class HeaderFormatStyle
    {
        public Color BackColor { get; private set; } = Color.Empty;
        public Color ForeColor { get; private set; } = Color.Empty;

        public void SetBackColor(Color color) => BackColor = color;

        public void SetForeColor(Color color) => ForeColor = color;
    }

    /// <summary>
    /// Shows only the model objects the predicate accepts, while UseFiltering is on.
    /// </summary>
    public class ModelFilter
    {
        private readonly Predicate<object> predicate;

        public ModelFilter(Predicate<object> predicate)
        {
            this.predicate = predicate;
        }

        public bool Filter(object modelObject) => predicate == null || predicate(modelObject);
    }

    /// <summary>
    /// Editor control types by the type of value they edit.
    /// </summary>
    public class EditorRegistry
    {
        private readonly Dictionary<Type, Type> editors = new();

        public void Register(Type type, Type controlType)
        {
            editors[type] = controlType;
        }

        internal Control GetEditor(object value)
        {
            if (value != null && editors.TryGetValue(value.GetType(), out var controlType))
                return (Control)Activator.CreateInstance(controlType);
            return null;
        }
    }

    public class CellEditEventArgs : EventArgs
    {
        public object RowObject { get; internal set; }
        public OLVColumn Column { get; internal set; }
        public bool Cancel { get; set; }
        public Control Control { get; set; }
    }

    public class CellClickEventArgs : EventArgs
    {
        public object Model { get; internal set; }
        public int RowIndex { get; internal set; } = -1;
    }

    public class CellRightClickEventArgs : CellClickEventArgs
    {
        /// <summary>
        /// null when the click is outside every column.
        /// </summary>
        public OLVColumn Column { get; internal set; }

        /// <summary>
        /// Shown at the mouse when a handler sets it.
        /// </summary>
        public ContextMenuStrip MenuStrip { get; set; }
    }

    public class FormatRowEventArgs : EventArgs
    {
        public object Model { get; internal set; }
        public OLVListItem Item { get; internal set; }
    }

    public class FormatCellEventArgs : FormatRowEventArgs
    {
        public OLVColumn Column { get; internal set; }
        public int ColumnIndex { get; internal set; }
        public ListViewItem.ListViewSubItem SubItem { get; internal set; }
    }
}
