// Stand-in for the JSONObject plugin (Defective Studios' JSONObject): a JSON value parsed and printed with Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    enum Kind { Null, String, Number, Bool, Object, Array, Baked }

    Kind kind;
    List<JSONObject> list;
    List<string> keys;
    public string str;
    double n;
    long i;
    bool useInt, b;

    public JSONObject() { }

    // Text that is not JSON gives a null value, as the plugin does, instead of throwing.
    public JSONObject(string json)
    {
        if (json == null) return;
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                From(JToken.ReadFrom(reader));
        }
        catch (JsonException)
        {
            kind = Kind.Null; list = null; keys = null;
        }
    }

    public JSONObject(Dictionary<string, string> dic)
    {
        foreach (var kv in dic) AddField(kv.Key, kv.Value);
        if (kind == Kind.Null) MakeObject();
    }

    public static JSONObject nullJO => new JSONObject();
    public static JSONObject Create() => new JSONObject();
    public static JSONObject Create(string json) => new JSONObject(json);
    public static JSONObject CreateBakedObject(string json) => new JSONObject { kind = Kind.Baked, str = json };
    internal static JSONObject StringObject(string s) => s == null ? new JSONObject() : new JSONObject { kind = Kind.String, str = s };

    void From(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Object:
                MakeObject();
                foreach (var p in (JObject)t) { keys.Add(p.Key); list.Add(Of(p.Value)); }
                break;
            case JTokenType.Array:
                kind = Kind.Array; list = new List<JSONObject>();
                foreach (var c in t) list.Add(Of(c));
                break;
            case JTokenType.String: kind = Kind.String; str = (string)t; break;
            case JTokenType.Integer:
                kind = Kind.Number;
                if (((JValue)t).Value is long l) { useInt = true; i = l; n = l; } else n = (double)t;
                break;
            case JTokenType.Float: kind = Kind.Number; n = (double)t; break;
            case JTokenType.Boolean: kind = Kind.Bool; b = (bool)t; break;
        }
    }

    static JSONObject Of(JToken t) { var o = new JSONObject(); o.From(t); return o; }

    void MakeObject() { kind = Kind.Object; list = new List<JSONObject>(); keys = new List<string>(); }

    public void AddField(string name, string val) => AddField(name, StringObject(val));
    public void AddField(string name, int val) => AddField(name, new JSONObject { kind = Kind.Number, useInt = true, i = val, n = val });
    public void AddField(string name, float val) => AddField(name, new JSONObject { kind = Kind.Number, n = double.Parse(val.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) });
    public void AddField(string name, bool val) => AddField(name, new JSONObject { kind = Kind.Bool, b = val });
    /// <summary>
    /// Unlike the plugin, which skips a null argument, this stores a null value as a JSON null.
    /// Adding a field to an array also drops the array's elements, where the plugin keeps them
    /// under the keys "0", "1" and so on.
    /// </summary>
    public void AddField(string name, JSONObject obj)
    {
        if (kind != Kind.Object) MakeObject();
        keys.Add(name);
        list.Add(obj ?? new JSONObject());
    }

    /// <summary>
    /// Turning an object into an array here drops its fields, where the plugin keeps the existing
    /// list. A null argument is stored as a JSON null rather than skipped.
    /// </summary>
    public void Add(JSONObject obj)
    {
        if (kind != Kind.Array) { kind = Kind.Array; list = new List<JSONObject>(); keys = null; }
        list.Add(obj ?? new JSONObject());
    }

    public JSONObject GetField(string name)
    {
        int k = kind == Kind.Object ? keys.IndexOf(name) : -1;
        return k < 0 ? null : list[k];
    }

    public JSONObject this[string name] => GetField(name);
    public JSONObject this[int index] => (kind == Kind.Array || kind == Kind.Object) && index >= 0 && index < list.Count ? list[index] : null;

    public int Count => kind == Kind.Array || kind == Kind.Object ? list.Count : -1;

    public override string ToString() { var sb = new StringBuilder(); Print(sb); return sb.ToString(); }

    void Print(StringBuilder sb)
    {
        switch (kind)
        {
            case Kind.Null: sb.Append("null"); break;
            case Kind.Baked: sb.Append(str); break;
            case Kind.String: sb.Append(JsonConvert.ToString(str)); break;
            case Kind.Bool: sb.Append(b ? "true" : "false"); break;
            case Kind.Number: sb.Append(useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture)); break;
            case Kind.Array:
            case Kind.Object:
                sb.Append(kind == Kind.Array ? '[' : '{');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    if (kind == Kind.Object) sb.Append(JsonConvert.ToString(keys[k])).Append(':');
                    list[k].Print(sb);
                }
                sb.Append(kind == Kind.Array ? ']' : '}');
                break;
        }
    }

    // A JSON null equals any other JSON null (so `x == JSONObject.nullJO` detects one); `x == null` stays a reference test.
    public static bool operator ==(JSONObject a, JSONObject b) =>
        a is null || b is null ? a is null && b is null : ReferenceEquals(a, b) || (a.kind == Kind.Null && b.kind == Kind.Null);
    public static bool operator !=(JSONObject a, JSONObject b) => !(a == b);
    public override bool Equals(object o) => o is JSONObject j && this == j;
    public override int GetHashCode() => kind == Kind.Null ? 0 : base.GetHashCode();
}
