/*
 * Reads and writes simple UTF-8 text settings files with one "key:value" pair per line, swallowing
 * any I/O error. TargetTypeSetting keeps a single TargetType entry in settings.conf, in the
 * directory of the executing assembly. Writing it replaces the whole file with that one entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
	internal class Settings
	{
		/// <summary>
		/// Lines are split at the first colon only, so values may contain colons: "a:b:c" gives key
		/// "a" and value "b:c".
		/// </summary>
		private static readonly char[] Separator = {':'};

		/// <summary>
		/// Returns the text before the first colon, or the whole line when there is no colon.
		/// </summary>
		private static string GetKey(string line)
		{
			return line.Split(Separator, 2).FirstOrDefault();
		}

		public static IEnumerable<KeyValuePair<string, string>> SafeReadSettings(string path)
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			try
			{
				if (File.Exists(path))
				{
					IEnumerable<String> settings = File.ReadLines(path, Encoding.UTF8);
					foreach (string line in settings)
					{
						string[] parts = line.Split(Separator, 2);
						string key = parts.FirstOrDefault();
						// Empty lines and lines starting with a colon are skipped. A line with no
						// colon becomes a key with an empty value. Values are trimmed but keys are
						// not, and duplicate keys are all kept in file order.
						if (!String.IsNullOrEmpty(key))
						{
							list.Add(new KeyValuePair<string, string>(key, parts.Count() > 1 ? parts[1].Trim() : String.Empty));
						}
					}
				}
			}
			catch (Exception)
			{
				// Failure to  read settings should not crash the program.
				// Simply use default settings.
			}

			// A missing file gives an empty list; an error part-way through keeps the lines read
			// so far.
			return list;
		}

		public static void SafeWriteSettings(IEnumerable<KeyValuePair<string, string>> settings, string path)
		{
			try
			{
				// Entries with an empty key are dropped, and null values are written as empty.
				var lines = settings.Where(i => !String.IsNullOrEmpty(i.Key)).Select(j => j.Key + ":" + (j.Value ?? String.Empty));
				File.WriteAllLines(path, lines, Encoding.UTF8);
			}
			catch (Exception)
			{
				// Failure to write settings should not crash the program.
			}
		}
	}


	internal class TargetTypeSetting
	{
		private static readonly string Key = "TargetType";

		private static string AssemblyDirectory
		{
			get
			{
				// CodeBase is a URI, so it is turned into a file path with escapes decoded, e.g.
				// %20 becomes a space.
				string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
				UriBuilder uri = new UriBuilder(codeBase);
				string path = Uri.UnescapeDataString(uri.Path);
				return Path.GetDirectoryName(path);
			}
		}

		private static string SettingsPath
		{
			get { return Path.Combine(AssemblyDirectory, "settings.conf"); }
		}

		public static string GetValue()
		{
			// The first matching entry wins. When none matches, FirstOrDefault returns a default
			// pair whose Value is null.
			return Settings.SafeReadSettings(SettingsPath).Where(kv => kv.Key == Key).FirstOrDefault().Value;
		}

		public static void WriteValue(string value)
		{
			// Overwrites the file with only the TargetType line, so any other keys in it are lost.
			Settings.SafeWriteSettings(new List<KeyValuePair<string, string>> {new KeyValuePair<string, string>(Key, value)}, SettingsPath);
		}
	}
}
