// Stand-in for Mono.Android's Java types: the readers decode text lines from a .NET stream.
using System;
using System.IO;
using System.Text;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}

namespace Java.IO
{
    public class IOException : Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class InputStreamReader : Lang.Object
    {
        private readonly StreamReader _reader;

        public InputStreamReader(Stream stream)
        {
            _reader = new StreamReader(stream, Encoding.UTF8);
        }

        internal string ReadLine()
        {
            return _reader.ReadLine();
        }

        public void Close()
        {
            _reader.Dispose();
        }

        public override void Dispose()
        {
            Close();
        }
    }

    public class BufferedReader : Lang.Object
    {
        private readonly InputStreamReader _in;

        public BufferedReader(InputStreamReader reader)
        {
            _in = reader;
        }

        /// <summary>
        /// The next line without its line break, or null at the end of the stream.
        /// </summary>
        public string ReadLine()
        {
            return _in.ReadLine();
        }

        public void Close()
        {
            _in.Close();
        }

        public override void Dispose()
        {
            Close();
        }
    }
}

namespace Java.Util
{
    public sealed class UUID : Lang.Object
    {
        private readonly Guid _value;

        private UUID(Guid value)
        {
            _value = value;
        }

        public static UUID FromString(string name)
        {
            return new UUID(Guid.Parse(name));
        }
    }
}
