// Stand-in for the Luban runtime's ByteBuf. It reads the config data as text rather than Luban's binary
// layout: tokens separated by white space, strings in double quotes with \" and \\ escapes, bools as
// true/false, and '#' outside quotes starting a comment to the end of the line. Each Read* takes the
// next token.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Luban
{
    /// <summary>
    /// Luban's ByteBuf reads the next bytes as whatever type is asked for. Here each Read* checks
    /// the next token's form and throws SerializationException on a mismatch: ReadString refuses an
    /// unquoted token, ReadBool refuses anything but true or false, and ReadSize refuses a negative
    /// number.
    /// </summary>
    public class ByteBuf
    {
        private readonly List<string> _tokens = new List<string>();
        private readonly List<bool> _quoted = new List<bool>();
        private int _index;

        public ByteBuf(byte[] bytes)
        {
            Tokenize(Encoding.UTF8.GetString(bytes ?? new byte[0]));
        }

        /// <summary>
        /// What is left to read, counted in tokens.
        /// </summary>
        public int Size => _tokens.Count - _index;

        public int ReadInt()
        {
            var token = Next("int");
            if (!int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
                throw Fail("int", token);
            return value;
        }

        public int ReadSize()
        {
            var value = ReadInt();
            if (value < 0)
                throw Fail("size", value.ToString(CultureInfo.InvariantCulture));
            return value;
        }

        public float ReadFloat()
        {
            var token = Next("float");
            if (!float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                throw Fail("float", token);
            return value;
        }

        public bool ReadBool()
        {
            var token = Next("bool");
            if (token == "true") return true;
            if (token == "false") return false;
            throw Fail("bool", token);
        }

        public string ReadString()
        {
            var quoted = _index < _quoted.Count && _quoted[_index];
            var token = Next("string");
            if (!quoted)
                throw Fail("string", token);
            return token;
        }

        private string Next(string what)
        {
            if (_index >= _tokens.Count)
                throw new SerializationException($"end of data while reading a {what} (token {_index})");
            return _tokens[_index++];
        }

        private SerializationException Fail(string what, string token)
        {
            return new SerializationException($"token {_index - 1} '{token}' is not a {what}");
        }

        private void Tokenize(string text)
        {
            var i = 0;
            while (i < text.Length)
            {
                var c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '#')
                {
                    while (i < text.Length && text[i] != '\n') i++;
                }
                else if (c == '"')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= text.Length)
                            throw new SerializationException("unterminated string in config data");
                        var s = text[i++];
                        if (s == '"') break;
                        if (s == '\\' && i < text.Length) s = text[i++];
                        sb.Append(s);
                    }
                    _tokens.Add(sb.ToString());
                    _quoted.Add(true);
                }
                else
                {
                    var start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '#' && text[i] != '"') i++;
                    _tokens.Add(text.Substring(start, i - start));
                    _quoted.Add(false);
                }
            }
        }
    }
}
