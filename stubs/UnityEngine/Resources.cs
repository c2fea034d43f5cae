// Stand-in for the engine, which is not to be had: assets read from the project's resources folder, the type
// taken from the file's extension. Art is a blank placeholder; prefabs are built by builders the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];

		public TextAsset()
		{
		}

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public byte[] bytes { get { return m_bytes; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
	}

	public static class Resources
	{
		static readonly string[] s_textTypes = { ".txt", ".xml", ".srt", ".bytes", ".csv", ".json", ".htm", ".html", ".yaml" };
		static readonly string[] s_imageTypes = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".tif", ".tiff", ".exr" };
		static readonly string[] s_fontTypes = { ".ttf", ".otf", ".fontsettings" };
		static readonly string[] s_audioTypes = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };
		static readonly string[] s_videoTypes = { ".ogv", ".mov", ".mp4" };

		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();

		internal static void RegisterPrefab(string path, Func<GameObject> builder)
		{
			s_prefabs[Normalize(path)] = builder;
			s_cache.Remove(Normalize(path));
		}

		internal static void Reset()
		{
			s_cache.Clear();
			s_prefabs.Clear();
		}

		static string Normalize(string path)
		{
			return path.Replace('\\', '/').Trim('/');
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// The asset at the path, without its extension; null when nothing is there. The same path gives
		/// the same object each time.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (path == null)
				return null;
			path = Normalize(path);
			Object asset;
			if (s_cache.TryGetValue(path, out asset) && asset)
				return type.IsInstanceOfType(asset) ? asset : null;

			Func<GameObject> builder;
			if (s_prefabs.TryGetValue(path, out builder))
			{
				asset = BuildPrefab(builder);
			}
			else
			{
				string dir = Path.Combine(EngineHost.resourcesPath, Path.GetDirectoryName(path) ?? string.Empty);
				string name = Path.GetFileName(path);
				if (!Directory.Exists(dir) || name.Length == 0)
					return null;
				string[] files = Directory.GetFiles(dir, name + ".*");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					if (Path.GetFileNameWithoutExtension(file) != name)
						continue;
					asset = FromFile(file);
					if (asset != null && type.IsInstanceOfType(asset))
						break;
					asset = null;
				}
			}
			if (asset != null)
				s_cache[path] = asset;
			return asset;
		}

		/// <summary>
		/// Every asset of the type in the folder and below it.
		/// </summary>
		public static Object[] LoadAll(string path, Type type)
		{
			path = Normalize(path ?? string.Empty);
			List<Object> found = new List<Object>();
			string dir = Path.Combine(EngineHost.resourcesPath, path);
			if (!Directory.Exists(dir))
				return found.ToArray();
			string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string relative = Path.GetRelativePath(EngineHost.resourcesPath, file).Replace('\\', '/');
				string key = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
				Object asset = Load(key, type);
				if (asset != null && !found.Contains(asset))
					found.Add(asset);
			}
			return found.ToArray();
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		/// <summary>
		/// Does nothing in this stub and returns void, unlike Unity, which unloads assets that
		/// nothing references any more and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}

		static GameObject BuildPrefab(Func<GameObject> builder)
		{
			bool was = Runtime.buildingAsset;
			Runtime.buildingAsset = true;
			try
			{
				return builder();
			}
			finally
			{
				Runtime.buildingAsset = was;
			}
		}

		static bool Is(string extension, string[] types)
		{
			return Array.IndexOf(types, extension) >= 0;
		}

		/// <summary>
		/// Only the file's extension picks the type here, and little of the content is read: only
		/// PNG images get a size, only PCM wave files get a length, a .mat file becomes a new
		/// Diffuse material, and fonts and videos come back blank; Unity imports each of these
		/// formats in full.
		/// </summary>
		static Object FromFile(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object asset = null;
			if (Is(ext, s_textTypes))
				asset = new TextAsset(File.ReadAllBytes(file));
			else if (Is(ext, s_imageTypes))
			{
				Texture2D texture = new Texture2D();
				ReadPng(file, texture);
				asset = texture;
			}
			else if (Is(ext, s_fontTypes))
				asset = new Font();
			else if (ext == ".mat")
				asset = new Material(Shader.Find("Diffuse"));
			else if (Is(ext, s_audioTypes))
				asset = new AudioClip { length = WavLength(file) };
			else if (Is(ext, s_videoTypes))
				asset = new MovieTexture();
			if (asset != null)
				asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		/// <summary>
		/// Reads a PNG's size, and the alpha of its pixels when it is a plain 8-bit image with an alpha
		/// channel.
		/// </summary>
		static void ReadPng(string file, Texture texture)
		{
			byte[] data = File.ReadAllBytes(file);
			if (data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return;
			texture.width = BigEndian(data, 16);
			texture.height = BigEndian(data, 20);
			int depth = data[24], colorType = data[25], interlace = data[28];
			int channels = colorType == 6 ? 4 : colorType == 4 ? 2 : 0;
			if (depth != 8 || channels == 0 || interlace != 0)
				return;
			MemoryStream packed = new MemoryStream();
			for (int pos = 8; pos + 8 <= data.Length;)
			{
				int size = BigEndian(data, pos);
				if (Encoding.ASCII.GetString(data, pos + 4, 4) == "IDAT")
					packed.Write(data, pos + 8, size);
				pos += 12 + size;
			}
			packed.Position = 0;
			MemoryStream raw = new MemoryStream();
			using (System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionMode.Decompress))
				z.CopyTo(raw);
			byte[] rows = raw.ToArray();
			int w = texture.width, h = texture.height, stride = w * channels;
			byte[] previous = new byte[stride], current = new byte[stride];
			byte[] alpha = new byte[w * h];
			for (int y = 0; y < h; y++)
			{
				int filter = rows[y * (stride + 1)];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? current[i - channels] : 0, b = previous[i], c = i >= channels ? previous[i - channels] : 0;
					int x = rows[y * (stride + 1) + 1 + i];
					int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
					int predicted = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
					current[i] = (byte)(x + predicted);
				}
				for (int i = 0; i < w; i++)
					alpha[(h - 1 - y) * w + i] = current[i * channels + channels - 1];
				byte[] swap = previous;
				previous = current;
				current = swap;
			}
			texture.alpha = alpha;
		}

		static int BigEndian(byte[] data, int pos)
		{
			return (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
		}

		/// <summary>
		/// The length of a PCM wave file from its header; any other file is taken as silent.
		/// </summary>
		static float WavLength(string file)
		{
			byte[] data = File.ReadAllBytes(file);
			if (data.Length < 44 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
				return 0;
			int byteRate = 0;
			for (int pos = 12; pos + 8 <= data.Length;)
			{
				string id = Encoding.ASCII.GetString(data, pos, 4);
				int size = BitConverter.ToInt32(data, pos + 4);
				if (id == "fmt ")
					byteRate = BitConverter.ToInt32(data, pos + 16);
				else if (id == "data")
					return byteRate > 0 ? (float)size / byteRate : 0;
				pos += 8 + size + (size & 1);
			}
			return 0;
		}
	}
}
