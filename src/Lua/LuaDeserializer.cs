/*
 * Parses text of the form name = { ... } with a recursive-descent reader, then maps the parsed
 * tree onto a model type by reflection. One cursor, _position, moves over the text. ReadValue
 * looks at the first non-blank character and hands off to ReadTable, ReadString, ReadNumber or
 * ReadName. ReadTable calls ReadValue for each key and each value, so tables nest to any depth.
 * Every failure goes through Error, which reports the cursor position. ToType then converts the
 * tree recursively, in this order: nil, enums, primitives and strings, lists and arrays,
 * string-keyed dictionaries, and last any class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ESOTradeDesktop.Lua
{
  /// <summary>
  /// Reads a saved-variables file, one global name assigned one table constructor, and maps the
  /// table onto a model by its public properties and fields. Tables are read as dictionaries keyed
  /// by string or decimal, and numbers as decimal, so that long IDs stay exact.
  /// </summary>
  public class LuaDeserializer
  {
    /// <summary>
    /// The whole input is kept unchanged, so every position stays valid when Error counts lines and
    /// columns.
    /// </summary>
    private readonly string _text;
    /// <summary>
    /// Each reader advances this cursor past what it consumed. A reader that rejects a token first
    /// moves it back to the token's start, so the error points there.
    /// </summary>
    private int _position;

    private LuaDeserializer(string text)
    {
      _text = text;
    }

    /// <summary>
    /// Throws a FormatException that gives the line and column where the text is malformed.
    /// </summary>
    public static T Deserialize<T>(string text)
    {
      var reader = new LuaDeserializer(text);
      // The global name is read and then discarded; only the table assigned to it is returned.
      reader.ReadName();
      reader.Expect('=');
      var table = reader.ReadTable();
      reader.SkipWhiteSpace();
      // Anything after the closing brace other than white space is refused, for example a second
      // assignment.
      if (reader._position < text.Length)
      {
        throw reader.Error("the end of the file");
      }
      return (T)ToType(table, typeof(T));
    }

    private object ReadValue()
    {
      SkipWhiteSpace();
      // Peek gives '\0' at the end of the text, which matches no case here and is reported as a
      // missing name.
      var c = Peek();
      if (c == '{')
      {
        return ReadTable();
      }
      if (c == '"')
      {
        return ReadString();
      }
      if (c == '-' || char.IsDigit(c))
      {
        return ReadNumber();
      }

      // Any other value must be a keyword. The start is kept so that an unknown word such as foo
      // is reported at its first letter.
      var start = _position;
      switch (ReadName())
      {
        case "true":
          return true;
        case "false":
          return false;
        case "nil":
          // A nil value still stores its key, with a null value, which ToType turns into a
          // default.
          return null;
        default:
          _position = start;
          throw Error("a value");
      }
    }

    private Dictionary<object, object> ReadTable()
    {
      Expect('{');
      var table = new Dictionary<object, object>();
      // Entries must use bracketed keys, [1] = ... or ["Name"] = ...; a bare Name = ... fails at
      // Expect('['). An empty {} leaves the loop at once.
      while (!TryRead('}'))
      {
        Expect('[');
        var key = ReadValue();
        Expect(']');
        Expect('=');
        // A repeated key overwrites the earlier value.
        table[key] = ReadValue();
        // A comma may follow the last entry too.
        if (!TryRead(','))
        {
          Expect('}');
          break;
        }
      }
      return table;
    }

    private string ReadString()
    {
      Expect('"');
      var builder = new StringBuilder();
      while (_position < _text.Length)
      {
        var c = _text[_position++];
        if (c == '"')
        {
          return builder.ToString();
        }
        // A backslash that is the last character of the text is kept literally.
        if (c != '\\' || _position == _text.Length)
        {
          builder.Append(c);
          continue;
        }

        c = _text[_position++];
        // start is the index of the escape letter or of the first digit.
        var start = _position - 1;
        if ("abfnrtv".IndexOf(c) >= 0)
        {
          // Both strings share the same index, so 'n' at index 3 gives '\n'.
          builder.Append("\a\b\f\n\r\t\v"["abfnrtv".IndexOf(c)]);
        }
        else if (char.IsDigit(c))
        {
          // \ddd: up to three decimal digits give the character code.
          while (_position < start + 3 && char.IsDigit(Peek()))
          {
            // Stops after three digits in all. For \0651, "065" gives 65 and the '1' stays a plain
            // character.
            _position++;
          }
          builder.Append((char)int.Parse(_text.Substring(start, _position - start)));
        }
        else if (c == 'x')
        {
          // Exactly two hex digits follow x, so \x41 gives 65.
          builder.Append((char)Convert.ToInt32(_text.Substring(_position, 2), 16));
          _position += 2;
        }
        else
        {
          // \\, \", \' and an escaped line break stand for the character itself.
          builder.Append(c);
        }
      }
      throw Error("'\"'");
    }

    private decimal ReadNumber()
    {
      var start = _position;
      do
      {
        // The first character was already checked by ReadValue, so it is taken unconditionally.
        // After it, digits, signs, points and exponent letters are taken greedily.
        _position++;
      }
      while (char.IsDigit(Peek()) || "+-.eE".IndexOf(Peek()) >= 0);

      decimal number;
      // NumberStyles.Float accepts a sign, a point and an exponent, so "1e3" gives 1000. A run
      // such as "1-2" fails and is reported at its start.
      if (!decimal.TryParse(_text.Substring(start, _position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
      {
        _position = start;
        throw Error("a number");
      }
      return number;
    }

    private string ReadName()
    {
      SkipWhiteSpace();
      var start = _position;
      while (char.IsLetterOrDigit(Peek()) || Peek() == '_')
      {
        _position++;
      }
      if (start == _position)
      {
        throw Error("a name");
      }
      return _text.Substring(start, _position - start);
    }

    private void Expect(char c)
    {
      if (!TryRead(c))
      {
        throw Error("'" + c + "'");
      }
    }

    private bool TryRead(char c)
    {
      SkipWhiteSpace();
      if (Peek() != c)
      {
        return false;
      }
      _position++;
      return true;
    }

    private char Peek()
    {
      return _position < _text.Length ? _text[_position] : '\0';
    }

    private void SkipWhiteSpace()
    {
      while (char.IsWhiteSpace(Peek()))
      {
        _position++;
      }
    }

    private FormatException Error(string expected)
    {
      var lineStart = _text.LastIndexOf('\n', Math.Max(_position - 1, 0)) + 1;
      var line = _text.Take(_position).Count((x) => { return x == '\n'; }) + 1;
      return new FormatException(string.Format(CultureInfo.InvariantCulture,
        "Expected {0} at line {1}, column {2}.", expected, line, _position - lineStart + 1));
    }

    private static object ToType(object value, Type type)
    {
      var underlyingType = Nullable.GetUnderlyingType(type);
      if (value == null)
      {
        // null becomes default(T) for plain value types (0, false) and null for references and
        // nullables.
        return type.IsValueType && underlyingType == null ? Activator.CreateInstance(type) : null;
      }

      // A Nullable<int> is filled as an int.
      type = underlyingType ?? type;
      if (type.IsEnum)
      {
        // An enum accepts either its name as a string or a number.
        return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt32(value));
      }
      if (type.IsPrimitive || type == typeof(string))
      {
        // A long also comes from a quoted string: item UIDs are too long for a Lua number.
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
      }

      // Any other target type must come from a table; a scalar here throws InvalidCastException.
      var table = (Dictionary<object, object>)value;
      if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
      {
        // Lists are written from [0] or from [1]: the numeric keys are read in ascending order.
        var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
        // Keys that are not numbers are ignored, and gaps close up: keys 1, 2 and 5 give a list of
        // three.
        foreach (var key in table.Keys.OfType<decimal>().OrderBy((x) => { return x; }))
        {
          list.Add(ToType(table[key], elementType));
        }
        if (!type.IsArray)
        {
          return list;
        }
        // The length of the array is known only once the list is built, so the list is copied into
        // it.
        var array = Array.CreateInstance(elementType, list.Count);
        list.CopyTo(array, 0);
        return array;
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
      {
        var dictionary = (IDictionary)Activator.CreateInstance(type);
        // Numeric keys are dropped; only string keys reach the dictionary.
        foreach (var entry in table.Where((x) => { return x.Key is string; }))
        {
          dictionary.Add(entry.Key, ToType(entry.Value, type.GetGenericArguments()[1]));
        }
        return dictionary;
      }

      // A class: keys with no member are skipped, and a member with no key keeps its value.
      var model = Activator.CreateInstance(type);
      // type.GetMembers() with no flags returns public members only.
      foreach (var member in type.GetMembers().Where((x) => { return x is PropertyInfo || x is FieldInfo; }))
      {
        var attribute = member.GetCustomAttribute<LuaMemberAttribute>();
        object item;
        // Matching is by exact, case-sensitive key.
        if (!table.TryGetValue(attribute != null ? attribute.Name : member.Name, out item))
        {
          continue;
        }
        var property = member as PropertyInfo;
        if (property != null)
        {
          property.SetValue(model, ToType(item, property.PropertyType));
        }
        else
        {
          var field = (FieldInfo)member;
          field.SetValue(model, ToType(item, field.FieldType));
        }
      }
      return model;
    }
  }
}
