/*
 * Turns CSV text into objects by reflection. The text is split into non-empty lines and the first
 * line is read as column names. Each later line is parsed by CSVParser, which reports every cell
 * and each line end to a listener. SerializeListener fills a fresh row object, matching each cell
 * to the public field named by its column, and passes the finished row to a list or dictionary
 * inserter. Calls must run in order: LoadFromFile or LoadFromBuffer, then ParseHeader, then any
 * number of Serialize calls against that header.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using System.IO;

namespace DataSheet
{
    public class CSVFile
    {
		/// <summary>
		/// Splitting on CR and LF separately, with empty entries removed, accepts \r\n, \n and \r
		/// endings and drops blank lines. It also means no cell can hold a line break: a quoted
		/// cell spanning two lines is cut in two, and its first part ends inside an open quote.
		/// </summary>
		static char[] Separator = new char[] { '\r', '\n' };
        public void LoadFromFile(string path)
        {
            // A null path or buffer returns at once, leaving any lines from an earlier load in
            // place.
            if (path == null)
                return;
            m_lines = File.ReadAllText(path).Split(Separator, System.StringSplitOptions.RemoveEmptyEntries);
        }

        public void LoadFromBuffer(string content)
        {
            if (content == null)
                return;
			m_lines = content.Split (Separator, System.StringSplitOptions.RemoveEmptyEntries); //字符串根据\r,\n分割，并且移除空项
        }

        public bool ParseHeader()
        {
            // Returns false when nothing but line breaks was loaded, and m_headers then keeps its
            // previous value. Serialize needs a successful call first, because with no headers the
            // first cell dereferences a null field list.
            if (m_lines == null || m_lines.Length <= 0)
                return false;

            // A new listener per call means header names never accumulate across repeated calls;
            // quotes in the header are removed by the same rules as in data rows.
            SaveFieldsListener listener = new SaveFieldsListener();
            m_parser.SetListener(listener);
            m_parser.ParseLine(m_lines[0]);
            m_headers = listener.GetFields();

            return true;
        }

        /// <summary>
        /// With no info, each row is built as T and added whole. With info, rows are built as
        /// info.type, and either the vfield value or, when vfield is null, the whole row is added.
        /// Rows are appended to whatever dst already holds, and parsing stops at the first failing
        /// row, leaving the earlier rows in dst.
        /// </summary>
        public bool Serialize<T>(List<T> dst, SerializeInfo info = null)
        {
            if (dst == null)
                return false;
            
            Type type;
            ListInserter<T> listInserter;
            if (info == null)
            {
                type = typeof(T);
                listInserter = new ListInserter<T>(dst);
            }
            else
            {
                type = info.type;
                listInserter = new ListInserter<T>(dst, info.vfield);
            }
            SerializeListener listener = new SerializeListener(type, m_headers, listInserter);
            m_parser.SetListener(listener);
            int count = m_lines.Length;
            // Index 0 is the header, so a file holding only a header returns true and adds
            // nothing.
            for (int i = 1; i < count; ++i)
            {
                int ret = m_parser.ParseLine(m_lines[i]);
                // FINISH counts as failure here too, not only ERROR.
                if (ret != CSVParser.E_PARSE_CONTINUE)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Keys come from info.kfield, or from each row's public key property when there is no info
        /// or the key field was not found. A repeated key overwrites the earlier row, so the last
        /// row with that key wins.
        /// </summary>
        public bool Serialize<K, T>(Dictionary<K, T> dst, SerializeInfo info = null)
        {
            if (dst == null)
                return false;

            Type type;
            DictionaryInserter<K, T> dictionaryInserter;
            if (info == null)
            {
                type = typeof(T);
                dictionaryInserter = new DictionaryInserter<K, T>(dst, null);
            }
            else
            {
                type = info.type;
                dictionaryInserter = new DictionaryInserter<K, T>(dst, info.kfield, info.vfield);
            }
            SerializeListener listener = new SerializeListener(type, m_headers, dictionaryInserter);
            m_parser.SetListener(listener);
            int count = m_lines.Length;
            for (int i = 1; i < count; ++i)
            {
                int ret = m_parser.ParseLine(m_lines[i]);
                if (ret != CSVParser.E_PARSE_CONTINUE)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Non-empty lines of the loaded text; element 0 is the header.
        /// </summary>
        private string[] m_lines;
        /// <summary>
        /// Column names by position, as read by ParseHeader.
        /// </summary>
        private List<string> m_headers;
        /// <summary>
        /// One parser is reused by every call; ParseHeader and each Serialize replace its listener
        /// before parsing.
        /// </summary>
        private CSVParser m_parser = new CSVParser();
    }

    /// <summary>
    /// Tells Serialize which row type to instantiate, plus optional fields for the key and the
    /// stored value; only the two factories create it.
    /// </summary>
    public class SerializeInfo
    {
        private SerializeInfo()
        {
        }

        public static SerializeInfo KeyValueOf<T>(string keyName, string valueName)
        {
            SerializeInfo info = new SerializeInfo();
            info.type = typeof(T);
            // Type.GetField returns null for an unknown name, and GetField returns null for a null
            // name. A null key field makes the dictionary inserter read the key property, and a
            // null value field stores the whole row.
            info.kfield = ReflectionHelper.GetField(info.type, keyName);
            info.vfield = ReflectionHelper.GetField(info.type, valueName);
            return info;
        }

        public static SerializeInfo ValueOf<T>(string valueName)
        {
            SerializeInfo info = new SerializeInfo();
            info.type = typeof(T);
            info.vfield = ReflectionHelper.GetField(info.type, valueName);
            return info;
        }

        /// <summary>
        /// The class instantiated per row. It can differ from the container's value type, as when
        /// the InformationName strings of UI_Form rows fill a List&lt;string&gt;.
        /// </summary>
        public Type type;
        public FieldInfo kfield;
        public FieldInfo vfield;
    }

    /// <summary>
    /// Collects the cells of one line, in order, as header names; it never rejects a cell or a
    /// line.
    /// </summary>
    internal class SaveFieldsListener : CSVParser.IListener
    {
        public SaveFieldsListener()
        {
        }
        
        public bool OnEndOfColumn(string filed)
        {
            fields.Add(filed);
            return true;
        }
        
        public bool OnEndOfLine()
        {
            return true;
        }
        
        public List<string> GetFields()
        {
            return fields;
        }
        
        private List<string> fields = new List<string>(32);
    }

    /// <summary>
    /// Builds one object of m_type per data line: cell i is written to the field matched to header
    /// column i, and the finished object goes to the inserter.
    /// </summary>
    internal class SerializeListener : CSVParser.IListener
    {
        public SerializeListener(Type type, List<string> fields, IDataInserter inserter)
        {
            m_type = type;
            // One entry per header column, null where the column names no public field of the
            // type.
            m_fields = ReflectionHelper.GetFieldList(type, fields);
            m_inserter = inserter;
            NextInstance();
        }

        public bool OnEndOfColumn(string field)
        {
            // A row with more columns than the header fails. Columns with no matching field
            // are skipped.
            if (m_index >= m_fields.Count)
                return false;
            FieldInfo info = m_fields[m_index++];
            if (info == null)
                return true;
            // A cell that does not convert, such as empty text in an int column, fails the row and
            // therefore the whole Serialize call.
            return ReflectionHelper.AssignValue(m_instance, info, field);
        }

        /// <summary>
        /// A short row still ends here, so fields for its missing trailing columns keep their
        /// initializer values, such as UI_Form.ScaleFactor staying 1.0.
        /// </summary>
        public bool OnEndOfLine()
        {
            if (m_inserter == null)
                return false;
            if (!m_inserter.Add(m_instance))
                return false;
            //产生下一个类实体对象
            NextInstance();
            return true;
        }

        /// <summary>
        /// Called from the constructor so the first row has an object to fill;
        /// Activator.CreateInstance(Type) needs a public parameterless constructor.
        /// </summary>
        public void NextInstance()
        {
            m_index = 0;
            m_instance = ReflectionHelper.CreateInstance(m_type);
        }

        private List<FieldInfo> m_fields;
        private IDataInserter m_inserter;
        private Type m_type;
        private object m_instance;
        private int m_index;
    }

    /// <summary>
    /// Parses one line at a time with a two-state scanner, inside or outside quotes, and reports
    /// each cell and the line end to the current listener.
    /// </summary>
    public class CSVParser
    {
        public interface IListener
        {
            bool OnEndOfColumn(string field);
            bool OnEndOfLine();
        }
        //解析终止
        public const int E_PARSE_ERROR = -1;
        //没有可解析的数据
        public const int E_PARSE_FINISH = 0;
        //成功解析一行数据
        public const int E_PARSE_CONTINUE = 1;

        private const char Comma = ',';
        private const char Protect = '"';
        private const char CR = '\r';
        private const char LF = '\n';
        private const char NUL = '\0';

        private System.Text.StringBuilder m_sb = new System.Text.StringBuilder(256);
        private IListener m_listener;

        public CSVParser()
        {
        }

        /// <summary>
        /// Must be called before ParseLine. A listener that returns false from either callback
        /// stops the line with E_PARSE_ERROR.
        /// </summary>
        public void SetListener(IListener listener)
        {
            m_listener = listener;
        }

        /// <summary>
        /// 解析一行数据
        /// </summary>
        /// <returns>返回解析后的状态</returns>
        public int ParseLine(string line)
        {
            if (line == null)
                return E_PARSE_FINISH;

            int size = line.Length;
            if (size == 0)
                return E_PARSE_FINISH;

            // The builder is shared across calls, so it is cleared in case an earlier line stopped
            // partway through a cell.
            m_sb.Length = 0;
            bool InQuotes = false;
            for (int i = 0; i < size; ++i)
            {
                char ch = line[i];
                if (InQuotes)
                {
                    switch (ch)
                    {
                        case Protect:
                            // A doubled quote inside quotes stands for one literal quote; any
                            // other quote closes the quoted part.
                            if ((i + 1 < size) && (line[i + 1] == Protect))
                            {
                                m_sb.Append(ch);
                                ++i;
                            }
                            else
                            {
                                InQuotes = false;
                            }
                            break;
                        // CR and NUL are dropped in both states, while an LF inside quotes is
                        // kept.
                        case NUL:
                        case CR:
                            break;
                        default:
                            m_sb.Append(ch);
                            break;
                    }
                }
                else
                {
                    switch (ch)
                    {
                        // A quote opens quoting anywhere in a cell, not only at its start, so
                        // a"b"c yields abc.
                        case Protect:
                            InQuotes = true;
                            break;
                        case Comma:
                            {
                                if (!m_listener.OnEndOfColumn(m_sb.ToString()))
                                    return E_PARSE_ERROR;
                                m_sb.Length = 0;
                            }
                            break;
                        case CR:
                        case NUL:
                            break;
                        // An LF outside quotes ends the row at once, and any text after it is
                        // ignored; lines split by CSVFile never contain one.
                        case LF:
                            ++i;
                            if (!m_listener.OnEndOfColumn(m_sb.ToString()))
                                return E_PARSE_ERROR;
                            if (!m_listener.OnEndOfLine())
                                return E_PARSE_ERROR;
                            return E_PARSE_CONTINUE;
                        default:
                            m_sb.Append(ch);
                            break;
                    }
                }
            }
            // An unclosed quote returns ERROR without reporting the last cell or the line end,
            // although the earlier cells were already reported.
            if (InQuotes)
                return E_PARSE_ERROR;
            // The last cell is always reported, even when empty, so a,b, gives three cells.
            if (!m_listener.OnEndOfColumn(m_sb.ToString()))
                return E_PARSE_ERROR;
            if (!m_listener.OnEndOfLine())
                return E_PARSE_ERROR;
            return E_PARSE_CONTINUE;
        }
    }

    /// <summary>
    /// Adds each row object, or the value of one of its fields, to a list.
    /// </summary>
    class ListInserter<T> : IDataInserter
    {
        public ListInserter(List<T> container, FieldInfo field = null)
        {
            _container = container;
            _field = field;
        }

        public bool Add(object obj)
        {
            if (obj == null)
                return false;
            // A row or field value that is not a T throws InvalidCastException rather than
            // returning false.
            if (_field == null)
                _container.Add((T)obj);                
            else
                _container.Add((T)_field.GetValue(obj)); 
            return true;
        }

        List<T> _container;
        FieldInfo _field;
    }

    /// <summary>
    /// Stores each row, or one field of it, in a dictionary under a key taken from a field or from
    /// the row's key property.
    /// </summary>
    class DictionaryInserter<K, T> : IDataInserter
    {
        public DictionaryInserter(Dictionary<K, T> container, FieldInfo kfield, FieldInfo vfield = null)
        {
            _container = container;
            _kfield = kfield;
            _vfield = vfield;
        }

        public bool Add(object obj)
        {
            if (obj == null)
                return false;
            K key;
            if (_kfield == null)
            {
                // A row type without a public key property makes this return false, which fails
                // the row.
                if (!ReflectionHelper.GetPropertyValue<K>(obj, "key", out key))
                    return false;
            }
            else
            {
                key = (K)_kfield.GetValue(obj);
            }

            // The indexer overwrites an existing key, so duplicates keep the last row; a null key
            // throws ArgumentNullException.
            if (_vfield == null)
                _container[key] = (T)obj;
            else
                _container[key] = (T)_vfield.GetValue(obj);
            return true;
        }

        Dictionary<K, T> _container;
        FieldInfo _kfield;
        FieldInfo _vfield;
    }

    /// <summary>
    /// Thin reflection wrappers. Property and field lookups use the single-name overloads, which
    /// find public members only and match names case-sensitively.
    /// </summary>
    public class ReflectionHelper
    {
        public ReflectionHelper()
        {
        }

        public static object CreateInstance(Type type)
        {
            return Activator.CreateInstance(type);
        }

        public static object CreateInstance<T>()
        {
			return Activator.CreateInstance<T>();
        }

        public static PropertyInfo GetProperty<T>(string name)
        {
            return GetProperty(typeof(T), name);
        }

        public static PropertyInfo GetProperty(Type type, string name)
        {
            if (type == null || name == null)
                return null;
            return type.GetProperty(name);
        }

        /// <summary>
        /// Returns false, with value set to default, when obj or name is null or no such public
        /// property exists. A value that is not a T throws on the cast.
        /// </summary>
        public static bool GetPropertyValue<T>(object obj, string name, out T value)
        {
            value = default(T);
            if (obj == null || name == null)
                return false;
            PropertyInfo info = GetProperty(obj.GetType(), name);
            if (info == null)
                return false;
            value = (T)info.GetValue(obj, null);
            return true;
        }

        public static FieldInfo GetField<T>(string name)
        {
            return GetField(typeof(T), name);
        }

        public static FieldInfo GetField(Type type, string name)
        {
            if (type == null || name == null)
                return null;
            return type.GetField(name);
        }

        public static bool GetFieldValue<T>(object obj, string name, out T value)
        {
            value = default(T);
            if (obj == null || name == null)
                return false;
            FieldInfo info = GetField(obj.GetType(), name);
            if (info == null)
                return false;
            value = (T)info.GetValue(obj);
            return true;
        }

        /// <summary>
        /// 解析类型中符合要求的字段
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
		public static List<FieldInfo> GetFieldList(Type type, List<string> fields)
        {
            if (type == null || fields == null)
                return null;
            // The result keeps header order, one entry per name: for UI_Form, the headers Name,
            // Foo and DragType map to the Name field, null and the DragType field.
            int count = fields.Count;
            List<FieldInfo> infos = new List<FieldInfo>(count);
            for(int i=0;i<count;++i)
            {
                string name = fields[i];
                if(name == null)
                {
                    infos.Add(null);
                    continue;
                }
                infos.Add(type.GetField(name));
            }
            return infos;
        }

        public static bool AssignValue(object obj, FieldInfo info, string value)
        {
            if (obj == null || info == null || value == null)
                return false;
			int value_int = 0;
			float value_float = 0;
			Type type = info.FieldType;
            // The checks run int, then float, then string, so a field type that can hold an int,
            // such as object, takes int parsing.
            if(type.IsAssignableFrom(typeof(int)))
            {
				// Parses in the current culture; empty text or 1.5 fails for an int field.
				if (!int.TryParse(value, out value_int))
					return false;
				info.SetValue(obj, value_int);
            }
			else if(type.IsAssignableFrom(typeof(float)))
			{
				// The tables use '.' as the decimal point whatever the device locale.
				if(!float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value_float))
					return false;
				info.SetValue(obj, value_float);
			}
            else if(type.IsAssignableFrom(typeof(string)))
            {
                info.SetValue(obj, value);
            }
            else
            {
                // Any other field type, such as bool, long or an enum, fails the row.
                return false;
            }

            return true;
        }
    }
}
