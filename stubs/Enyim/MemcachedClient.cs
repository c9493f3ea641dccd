// Stand-in for the Enyim memcached client (not served here), written from 004's calls: speaks memcached's
// text protocol over TCP to the server named by the appSetting "Memcached::Server" (host:port,
// 127.0.0.1:11211 when absent), storing values serialised with BinaryFormatter.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using Enyim.Caching.Memcached;

namespace Enyim.Caching
{
    /// <summary>
    /// One connection, opened on first use and shared by the callers one at a time; it is closed
    /// on any failure and opened again by the next call.
    /// </summary>
    public class MemcachedClient : IDisposable
    {
        /// <summary>
        /// memcached reads a larger expiry as a Unix time rather than a number of seconds.
        /// </summary>
        private const long MaxRelativeExpiry = 30 * 24 * 3600;

        private readonly object sync = new object();
        private readonly string server;
        private TcpClient tcp;
        private Stream stream;

        public MemcachedClient()
        {
            server = ConfigurationManager.AppSettings["Memcached::Server"] ?? "127.0.0.1:11211";
        }

        public bool Store(StoreMode mode, string key, object value)
        {
            return Store(mode, key, value, 0);
        }

        public bool Store(StoreMode mode, string key, object value, DateTime expiresAt)
        {
            return Store(mode, key, value, UnixTime(expiresAt));
        }

        public bool Store(StoreMode mode, string key, object value, TimeSpan validFor)
        {
            var seconds = (long)Math.Ceiling(validFor.TotalSeconds);
            return Store(mode, key, value, seconds > MaxRelativeExpiry ? UnixTime(DateTime.UtcNow.AddSeconds(seconds)) : seconds);
        }

        /// <summary>
        /// Returns default(T) when the key holds nothing or a value of another type.
        /// </summary>
        public T Get<T>(string key)
        {
            object value;
            return Get(new[] { key }).TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }

        /// <summary>
        /// Returns the keys that hold a value, with their values.
        /// </summary>
        public IDictionary<string, object> Get(IEnumerable<string> keys)
        {
            var byWireKey = keys.Distinct().ToDictionary(WireKey);
            var result = new Dictionary<string, object>();
            if (byWireKey.Count == 0) { return result; }

            return Run(s =>
            {
                for (var line = Send(s, "get " + string.Join(" ", byWireKey.Keys), null); line != "END"; line = ReadLine(s))
                {
                    // VALUE <key> <flags> <bytes>, then the data block
                    var parts = line.Split(' ');
                    if (parts[0] != "VALUE") { throw new IOException("memcached: " + line); }
                    var data = new byte[int.Parse(parts[3]) + 2];
                    for (int read = 0, n; read < data.Length; read += n)
                    {
                        if ((n = s.Read(data, read, data.Length - read)) == 0) { throw new EndOfStreamException(); }
                    }
                    result[byWireKey[parts[1]]] = new BinaryFormatter().Deserialize(new MemoryStream(data, 0, data.Length - 2));
                }
                return result;
            });
        }

        public bool Remove(string key)
        {
            return Run(s => Send(s, "delete " + WireKey(key), null)) == "DELETED";
        }

        public void FlushAll()
        {
            var reply = Run(s => Send(s, "flush_all", null));
            if (reply != "OK") { throw new IOException("memcached: " + reply); }
        }

        public void Dispose()
        {
            lock (sync) { Close(); }
        }

        private bool Store(StoreMode mode, string key, object value, long expiry)
        {
            var data = new MemoryStream();
            new BinaryFormatter().Serialize(data, value);
            var command = string.Format("{0} {1} 0 {2} {3}", mode.ToString().ToLowerInvariant(), WireKey(key), expiry, data.Length);
            return Run(s => Send(s, command, data.ToArray())) == "STORED";
        }

        /// <summary>
        /// memcached keys may not hold spaces or control characters and are at most 250 bytes, so
        /// each key is sent as the hex SHA-1 of its UTF-8 bytes.
        /// </summary>
        private static string WireKey(string key)
        {
            using (var sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(key))).Replace("-", "");
            }
        }

        private static long UnixTime(DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        private T Run<T>(Func<Stream, T> call)
        {
            lock (sync)
            {
                try
                {
                    if (stream == null)
                    {
                        var hostPort = server.Split(':');
                        tcp = new TcpClient(hostPort[0], int.Parse(hostPort[1]));
                        stream = new BufferedStream(tcp.GetStream());
                    }
                    return call(stream);
                }
                catch
                {
                    Close();
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends a command line (and a data block when given); returns the first line of the reply.
        /// </summary>
        private static string Send(Stream s, string line, byte[] data)
        {
            var head = Encoding.UTF8.GetBytes(line + "\r\n");
            s.Write(head, 0, head.Length);
            if (data != null)
            {
                s.Write(data, 0, data.Length);
                s.Write(new byte[] { 13, 10 }, 0, 2);
            }
            s.Flush();
            return ReadLine(s);
        }

        private static string ReadLine(Stream s)
        {
            var line = new List<byte>();
            int b;
            while ((b = s.ReadByte()) != '\n')
            {
                if (b < 0) { throw new EndOfStreamException(); }
                line.Add((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
        }

        private void Close()
        {
            if (tcp != null) { tcp.Close(); }
            tcp = null;
            stream = null;
        }
    }
}
