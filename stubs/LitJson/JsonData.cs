// Stands in for LitJson's JsonData (only the members the scripts use).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace LitJson
{
    public class JsonData
    {
        enum Kind { None, Object, Array, String, Int, Long, Double, Boolean }

        Kind kind;
        OrderedDictionary<string, JsonData> obj;
        List<JsonData> list;
        string str;
        long num;
        double dbl;
        bool boolean;

        public JsonData() { }

        public JsonData(bool value) { kind = Kind.Boolean; boolean = value; }

        // for JsonMapper: empty JSON objects and arrays keep their type
        internal static JsonData NewObject() { return new JsonData { kind = Kind.Object, obj = new OrderedDictionary<string, JsonData>() }; }
        internal static JsonData NewArray() { return new JsonData { kind = Kind.Array, list = new List<JsonData>() }; }

        public bool IsArray { get { return kind == Kind.Array; } }
        public bool IsObject { get { return kind == Kind.Object; } }

        /// <summary>
        /// A value that is neither an array nor an object gives 0 here, unlike LitJson, which
        /// throws InvalidOperationException.
        /// </summary>
        public int Count
        {
            get
            {
                if (kind == Kind.Array) return list.Count;
                if (kind == Kind.Object) return obj.Count;
                return 0;
            }
        }

        public ICollection<string> Keys
        {
            get { return AsObject().Keys; }
        }

        public JsonData this[string key]
        {
            get { return AsObject()[key]; }
            set { AsObject()[key] = value; }
        }

        public JsonData this[int index]
        {
            get
            {
                if (kind == Kind.Array) return list[index];
                if (kind == Kind.Object) return obj.GetAt(index).Value;
                throw new InvalidOperationException("Instance of JsonData is not a list or a dictionary");
            }
        }

        public int Add(object value)
        {
            if (kind == Kind.None)
            {
                kind = Kind.Array;
                list = new List<JsonData>();
            }
            if (kind != Kind.Array)
                throw new InvalidOperationException("Instance of JsonData is not a list");
            list.Add(Wrap(value));
            return list.Count - 1;
        }

        public void Clear()
        {
            if (kind == Kind.Array) list.Clear();
            else if (kind == Kind.Object) obj.Clear();
        }

        OrderedDictionary<string, JsonData> AsObject()
        {
            if (kind == Kind.None)
            {
                kind = Kind.Object;
                obj = new OrderedDictionary<string, JsonData>();
            }
            if (kind != Kind.Object)
                throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            return obj;
        }

        static JsonData Wrap(object value)
        {
            switch (value)
            {
                case null: return null;
                case JsonData d: return d;
                case int i: return i;
                case long l: return l;
                case double f: return f;
                case string s: return s;
                case bool b: return new JsonData(b);
                default: throw new ArgumentException("Unable to wrap " + value.GetType() + " with JsonData");
            }
        }

        public static implicit operator JsonData(string value) { return new JsonData { kind = Kind.String, str = value }; }
        public static implicit operator JsonData(int value) { return new JsonData { kind = Kind.Int, num = value }; }
        public static implicit operator JsonData(long value) { return new JsonData { kind = Kind.Long, num = value }; }
        public static implicit operator JsonData(double value) { return new JsonData { kind = Kind.Double, dbl = value }; }
        public static implicit operator JsonData(bool value) { return new JsonData(value); }

        public static explicit operator int(JsonData data)
        {
            // This stub also accepts a long within int range, unlike LitJson, whose int cast
            // throws unless the value was stored as an int.
            if (data.kind == Kind.Int || (data.kind == Kind.Long && data.num >= int.MinValue && data.num <= int.MaxValue))
                return (int)data.num;
            throw new InvalidCastException("Instance of JsonData doesn't hold an int");
        }

        public static explicit operator long(JsonData data)
        {
            if (data.kind == Kind.Int || data.kind == Kind.Long) return data.num;
            throw new InvalidCastException("Instance of JsonData doesn't hold a long");
        }

        public static explicit operator string(JsonData data)
        {
            if (data.kind == Kind.String) return data.str;
            throw new InvalidCastException("Instance of JsonData doesn't hold a string");
        }

        public static explicit operator bool(JsonData data)
        {
            if (data.kind == Kind.Boolean) return data.boolean;
            throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
        }

        public bool Equals(JsonData other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            bool integral = (kind == Kind.Int || kind == Kind.Long) && (other.kind == Kind.Int || other.kind == Kind.Long);
            if (!integral && kind != other.kind) return false;
            switch (kind)
            {
                case Kind.None: return true;
                case Kind.String: return str == other.str;
                case Kind.Int:
                case Kind.Long: return num == other.num;
                case Kind.Double: return dbl == other.dbl;
                case Kind.Boolean: return boolean == other.boolean;
                default: return false; // arrays and objects compare by reference
            }
        }

        public override bool Equals(object other)
        {
            if (other is JsonData || other == null) return Equals(other as JsonData);
            if (other is int || other is long || other is double || other is string || other is bool)
                return Equals(Wrap(other));
            return false;
        }

        public override int GetHashCode()
        {
            switch (kind)
            {
                case Kind.String: return str == null ? 0 : str.GetHashCode();
                case Kind.Int:
                case Kind.Long: return num.GetHashCode();
                case Kind.Double: return dbl.GetHashCode();
                case Kind.Boolean: return boolean.GetHashCode();
                case Kind.None: return 0;
                default: return RuntimeHelpers.GetHashCode(this);
            }
        }

        public override string ToString()
        {
            switch (kind)
            {
                case Kind.String: return str;
                case Kind.Int:
                case Kind.Long: return num.ToString(CultureInfo.InvariantCulture);
                case Kind.Double: return dbl.ToString("R", CultureInfo.InvariantCulture);
                // Booleans give lowercase "true" and "false" here, while LitJson returns
                // bool.ToString(), which gives "True" or "False".
                case Kind.Boolean: return boolean ? "true" : "false";
                // An untyped node gives "" here, and arrays and objects give their JSON, where
                // LitJson returns "Uninitialized JsonData", "JsonData array" and "JsonData
                // object".
                case Kind.None: return "";
                default: return ToJson();
            }
        }

        // Compact JSON. An untyped node gives "" at the top and null as a child.
        public string ToJson()
        {
            if (kind == Kind.None) return "";
            StringBuilder sb = new StringBuilder();
            Write(sb, this);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, JsonData data)
        {
            if (data == null || data.kind == Kind.None)
            {
                sb.Append("null");
                return;
            }
            switch (data.kind)
            {
                case Kind.Object:
                    sb.Append('{');
                    bool first = true;
                    foreach (KeyValuePair<string, JsonData> pair in data.obj)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteString(sb, pair.Key);
                        sb.Append(':');
                        Write(sb, pair.Value);
                    }
                    sb.Append('}');
                    break;
                case Kind.Array:
                    sb.Append('[');
                    for (int i = 0; i < data.list.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Write(sb, data.list[i]);
                    }
                    sb.Append(']');
                    break;
                case Kind.String:
                    WriteString(sb, data.str);
                    break;
                case Kind.Double:
                    // as LitJson: round-trip text, ".0" added to integral values so they parse back as doubles
                    string text = data.dbl.ToString("R", CultureInfo.InvariantCulture);
                    sb.Append(text);
                    if (text.IndexOf('.') < 0 && text.IndexOf('E') < 0) sb.Append(".0");
                    break;
                default:
                    sb.Append(data.ToString());
                    break;
            }
        }

        // LitJson's escaping: the usual short escapes, chars outside 32..126 as \uXXXX
        static void WriteString(StringBuilder sb, string s)
        {
            if (s == null)
            {
                sb.Append("null");
                return;
            }
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\n': sb.Append("\\n"); continue;
                    case '\r': sb.Append("\\r"); continue;
                    case '\t': sb.Append("\\t"); continue;
                    case '\f': sb.Append("\\f"); continue;
                    case '\b': sb.Append("\\b"); continue;
                    case '"': sb.Append("\\\""); continue;
                    case '\\': sb.Append("\\\\"); continue;
                }
                if (c >= 32 && c <= 126) sb.Append(c);
                else sb.Append("\\u").Append(((int)c).ToString("X4"));
            }
            sb.Append('"');
        }
    }
}
