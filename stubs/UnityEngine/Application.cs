// Stand-in for the Unity engine: Application, PlayerPrefs and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unity derives this path from the platform and the company and product names;
                // here it is GAME_DATA_DIR or a fixed folder under local application data, created
                // on each read.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "crash-test-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // Writes a small blank (white) PNG under the given name in the working folder.
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // superSize is ignored and the file is written at once; Unity captures the rendered
            // view, scaled by superSize, at the end of the frame.
            const int size = 8;
            var raw = new byte[size * (1 + size * 3)];
            for (int i = 0; i < raw.Length; i++)
                raw[i] = (byte)(i % (1 + size * 3) == 0 ? 0 : 255); // filter byte 0, then RGB
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
                z.Write(raw, 0, raw.Length);

            var header = new byte[13];
            WriteBigEndian(header, 0, size);
            WriteBigEndian(header, 4, size);
            header[8] = 8; // bit depth
            header[9] = 2; // truecolour RGB

            using var png = File.Create(filename);
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            var number = new byte[4];
            WriteBigEndian(number, 0, (uint)data.Length);
            s.Write(number);
            s.Write(body);
            WriteBigEndian(number, 0, Crc32(body));
            s.Write(number);
        }

        private static void WriteBigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }

    // Keys live in memory, loaded on first use from <persistentDataPath>/PlayerPrefs.json and written by Save().
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> keys;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Keys
        {
            get
            {
                if (keys == null)
                {
                    keys = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return keys;
            }
        }

        public static bool HasKey(string key) => Keys.ContainsKey(key);
        public static void DeleteAll() => Keys.Clear();

        public static void SetString(string key, string value) => Keys[key] = value;

        public static string GetString(string key, string defaultValue = "")
        {
            return Keys.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Keys, Formatting.Indented));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable and start at these fixed values here; Unity's width and height are
        /// read-only and report the real screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
