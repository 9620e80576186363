// Stand-in for Prime31's Json (with JsonObject): a small JSON encoder and decoder, and a mapper onto typed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Prime31
{
	// A decoded JSON object; prints itself as JSON.
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString() { return Json.encode(this); }
	}

	// A decoded JSON array; prints itself as JSON (the callers read config lists back through ToString).
	internal class JsonArray : List<object>
	{
		public override string ToString() { return Json.encode(this); }
	}

	public static class Json
	{
		const int MaxDepth = 64;

		public static object jsonDecode(string _Json) { return decode(_Json); }
		public static string jsonEncode(object _Value) { return encode(_Value); }

		// Returns JsonObject, List<object>, string, long, double, bool or null; null when the text is not JSON.
		public static object decode(string _Json)
		{
			if (_Json == null) return null;
			try
			{
				Parser coParser = new Parser(_Json);
				object oValue = coParser.ParseValue();
				coParser.SkipSpace();
				if (!coParser.AtEnd) throw new FormatException("Unexpected text after the JSON value at " + coParser.m_nPos);
				return oValue;
			}
			catch (FormatException e)
			{
				Debug.LogWarning("Json.decode failed: " + e.Message);
				return null;
			}
		}

		// Maps the JSON (or the value under _RootKey) onto T; default(T) when the text is not JSON.
		public static T decode<T>(string _Json, string _RootKey = null)
		{
			object oValue = decode(_Json);
			if (oValue == null) return default(T);
			if (_RootKey != null)
			{
				Dictionary<string, object> vRoot = oValue as Dictionary<string, object>;
				if (vRoot == null || !vRoot.TryGetValue(_RootKey, out oValue)) return default(T);
			}
			return (T)Convert(oValue, typeof(T));
		}

		public static string encode(object _Value)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, _Value, 0);
			return sb.ToString();
		}

		// Converts a decoded value onto the asked type.
		static object Convert(object _Value, Type _Type)
		{
			Type tNullable = Nullable.GetUnderlyingType(_Type);
			if (tNullable != null) return _Value == null ? null : Convert(_Value, tNullable);
			if (_Value == null) return _Type.IsValueType ? Activator.CreateInstance(_Type) : null;
			if (_Type == typeof(object) || _Type.IsInstanceOfType(_Value)) return _Value;
			if (_Type == typeof(string)) return _Value is IConvertible ? System.Convert.ToString(_Value, CultureInfo.InvariantCulture) : encode(_Value);
			if (_Type.IsEnum)
				return _Value is string ? Enum.Parse(_Type, (string)_Value, true) : Enum.ToObject(_Type, System.Convert.ToInt64(_Value, CultureInfo.InvariantCulture));
			if (_Type.IsPrimitive || _Type == typeof(decimal)) return System.Convert.ChangeType(_Value, _Type, CultureInfo.InvariantCulture);
			IList vList = _Value as IList;
			if (_Type.IsArray)
			{
				if (vList == null) throw new InvalidCastException("Expected a JSON array for " + _Type);
				Array vArray = Array.CreateInstance(_Type.GetElementType(), vList.Count);
				for (int i = 0; i < vList.Count; i++) vArray.SetValue(Convert(vList[i], _Type.GetElementType()), i);
				return vArray;
			}
			object oResult = Activator.CreateInstance(_Type, true);
			Type tDict = FindGeneric(_Type, typeof(IDictionary<,>));
			Type tList = FindGeneric(_Type, typeof(ICollection<>));
			Dictionary<string, object> vObject = _Value as Dictionary<string, object>;
			if (tDict != null)
			{
				if (vObject == null) throw new InvalidCastException("Expected a JSON object for " + _Type);
				Type[] tArgs = tDict.GetGenericArguments();
				foreach (KeyValuePair<string, object> kv in vObject)
					tDict.GetMethod("Add").Invoke(oResult, new object[] { Convert(kv.Key, tArgs[0]), Convert(kv.Value, tArgs[1]) });
			}
			else if (tList != null)
			{
				if (vList == null) throw new InvalidCastException("Expected a JSON array for " + _Type);
				Type tItem = tList.GetGenericArguments()[0];
				foreach (object oItem in vList) tList.GetMethod("Add").Invoke(oResult, new object[] { Convert(oItem, tItem) });
			}
			else
			{
				if (vObject == null) throw new InvalidCastException("Expected a JSON object for " + _Type);
				object oMember;
				foreach (FieldInfo fi in _Type.GetFields(BindingFlags.Public | BindingFlags.Instance))
					if (!fi.IsInitOnly && vObject.TryGetValue(fi.Name, out oMember)) fi.SetValue(oResult, Convert(oMember, fi.FieldType));
				foreach (PropertyInfo pi in _Type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
					if (pi.CanWrite && pi.GetIndexParameters().Length == 0 && vObject.TryGetValue(pi.Name, out oMember)) pi.SetValue(oResult, Convert(oMember, pi.PropertyType));
			}
			return oResult;
		}

		static Type FindGeneric(Type _Type, Type _Definition)
		{
			if (_Type.IsGenericType && _Type.GetGenericTypeDefinition() == _Definition) return _Type;
			foreach (Type t in _Type.GetInterfaces())
				if (t.IsGenericType && t.GetGenericTypeDefinition() == _Definition) return t;
			return null;
		}

		static void Write(StringBuilder _Sb, object _Value, int _Depth)
		{
			if (_Depth > MaxDepth) throw new InvalidOperationException("Json.encode: nesting too deep (a cycle?)");
			if (_Value == null) { _Sb.Append("null"); return; }
			if (_Value is string || _Value is char || _Value is Enum) { WriteString(_Sb, _Value.ToString()); return; }
			if (_Value is bool) { _Sb.Append((bool)_Value ? "true" : "false"); return; }
			if (_Value is float || _Value is double)
			{
				double d = System.Convert.ToDouble(_Value, CultureInfo.InvariantCulture);
				if (double.IsNaN(d) || double.IsInfinity(d)) _Sb.Append("null");
				else _Sb.Append(_Value is float ? ((float)_Value).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			if (_Value.GetType().IsPrimitive || _Value is decimal) { _Sb.Append(System.Convert.ToString(_Value, CultureInfo.InvariantCulture)); return; }
			if (_Value is IConvertible) { WriteString(_Sb, System.Convert.ToString(_Value, CultureInfo.InvariantCulture)); return; }
			bool bFirst = true;
			IDictionary vDict = _Value as IDictionary;
			if (vDict != null)
			{
				_Sb.Append('{');
				foreach (DictionaryEntry e in vDict)
				{
					if (!bFirst) _Sb.Append(',');
					bFirst = false;
					WriteString(_Sb, System.Convert.ToString(e.Key, CultureInfo.InvariantCulture));
					_Sb.Append(':');
					Write(_Sb, e.Value, _Depth + 1);
				}
				_Sb.Append('}');
				return;
			}
			IEnumerable vItems = _Value as IEnumerable;
			if (vItems != null)
			{
				_Sb.Append('[');
				foreach (object oItem in vItems)
				{
					if (!bFirst) _Sb.Append(',');
					bFirst = false;
					Write(_Sb, oItem, _Depth + 1);
				}
				_Sb.Append(']');
				return;
			}
			// Plain objects: their public fields and readable properties.
			_Sb.Append('{');
			Type t = _Value.GetType();
			foreach (FieldInfo fi in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!bFirst) _Sb.Append(',');
				bFirst = false;
				WriteString(_Sb, fi.Name);
				_Sb.Append(':');
				Write(_Sb, fi.GetValue(_Value), _Depth + 1);
			}
			foreach (PropertyInfo pi in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!pi.CanRead || pi.GetIndexParameters().Length != 0) continue;
				if (!bFirst) _Sb.Append(',');
				bFirst = false;
				WriteString(_Sb, pi.Name);
				_Sb.Append(':');
				Write(_Sb, pi.GetValue(_Value), _Depth + 1);
			}
			_Sb.Append('}');
		}

		static void WriteString(StringBuilder _Sb, string _Text)
		{
			_Sb.Append('"');
			foreach (char c in _Text)
			{
				switch (c)
				{
					case '"': _Sb.Append("\\\""); break;
					case '\\': _Sb.Append("\\\\"); break;
					case '\n': _Sb.Append("\\n"); break;
					case '\r': _Sb.Append("\\r"); break;
					case '\t': _Sb.Append("\\t"); break;
					case '\b': _Sb.Append("\\b"); break;
					case '\f': _Sb.Append("\\f"); break;
					default:
						if (c < ' ') _Sb.Append("\\u").Append(((int)c).ToString("x4"));
						else _Sb.Append(c);
						break;
				}
			}
			_Sb.Append('"');
		}

		// Recursive-descent reader over the text.
		class Parser
		{
			readonly string m_sText;
			public int m_nPos;

			public Parser(string _Text) { m_sText = _Text; }

			public bool AtEnd { get { return m_nPos >= m_sText.Length; } }

			public void SkipSpace() { while (!AtEnd && char.IsWhiteSpace(m_sText[m_nPos])) m_nPos++; }

			FormatException Error(string _What) { return new FormatException(_What + " at " + m_nPos); }

			public object ParseValue()
			{
				SkipSpace();
				if (AtEnd) throw Error("Unexpected end of JSON");
				char c = m_sText[m_nPos];
				if (c == '{') return ParseObject();
				if (c == '[') return ParseArray();
				if (c == '"') return ParseString();
				if (c == '-' || char.IsDigit(c)) return ParseNumber();
				if (Take("true")) return true;
				if (Take("false")) return false;
				if (Take("null")) return null;
				throw Error("Unexpected character '" + c + "'");
			}

			bool Take(string _Word)
			{
				if (string.CompareOrdinal(m_sText, m_nPos, _Word, 0, _Word.Length) != 0) return false;
				m_nPos += _Word.Length;
				return true;
			}

			void Expect(char _C)
			{
				SkipSpace();
				if (AtEnd || m_sText[m_nPos] != _C) throw Error("Expected '" + _C + "'");
				m_nPos++;
			}

			JsonObject ParseObject()
			{
				JsonObject vObject = new JsonObject();
				m_nPos++;
				SkipSpace();
				if (!AtEnd && m_sText[m_nPos] == '}') { m_nPos++; return vObject; }
				while (true)
				{
					SkipSpace();
					if (AtEnd || m_sText[m_nPos] != '"') throw Error("Expected a key");
					string sKey = ParseString();
					Expect(':');
					vObject[sKey] = ParseValue();
					SkipSpace();
					if (!AtEnd && m_sText[m_nPos] == ',') { m_nPos++; continue; }
					Expect('}');
					return vObject;
				}
			}

			JsonArray ParseArray()
			{
				JsonArray vArray = new JsonArray();
				m_nPos++;
				SkipSpace();
				if (!AtEnd && m_sText[m_nPos] == ']') { m_nPos++; return vArray; }
				while (true)
				{
					vArray.Add(ParseValue());
					SkipSpace();
					if (!AtEnd && m_sText[m_nPos] == ',') { m_nPos++; continue; }
					Expect(']');
					return vArray;
				}
			}

			string ParseString()
			{
				StringBuilder sb = new StringBuilder();
				m_nPos++;
				while (true)
				{
					if (AtEnd) throw Error("Unterminated string");
					char c = m_sText[m_nPos++];
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					if (AtEnd) throw Error("Unterminated string");
					char e = m_sText[m_nPos++];
					switch (e)
					{
						case '"': case '\\': case '/': sb.Append(e); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u':
							int nCode;
							if (m_nPos + 4 > m_sText.Length || !int.TryParse(m_sText.Substring(m_nPos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out nCode)) throw Error("Bad \\u escape");
							sb.Append((char)nCode);
							m_nPos += 4;
							break;
						default: throw Error("Bad escape '\\" + e + "'");
					}
				}
			}

			object ParseNumber()
			{
				int nStart = m_nPos;
				if (m_sText[m_nPos] == '-') m_nPos++;
				while (!AtEnd && "0123456789+-.eE".IndexOf(m_sText[m_nPos]) >= 0) m_nPos++;
				string sNumber = m_sText.Substring(nStart, m_nPos - nStart);
				long lValue;
				if (sNumber.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(sNumber, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out lValue)) return lValue;
				double dValue;
				if (double.TryParse(sNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue)) return dValue;
				throw Error("Bad number '" + sNumber + "'");
			}
		}
	}
}
