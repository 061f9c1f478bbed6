using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Torrimex.Toolkit.PersistentCollections {
	/// <summary>An item written as one line, followed by its subitems' lines.</summary>
	public interface IPersistentItem {
		Guid PID { get; }
		string ToPersistentString();
		IEnumerable GetSubitems();
	}

	/// <summary>Rebuilds items from lines: Create takes an item's line, Add its subitems' lines.</summary>
	public interface IPersistentItemBuilder {
		IPersistentItem Create(string line);
		void Add(string line);
		int SubitemCount { get; }
	}

	public static class PersistentFile {
		public static void Write(string path, IEnumerable items) {
			List<string> lines = new List<string>();
			AddLines(lines, items);
			File.WriteAllLines(path, lines);
		}

		static void AddLines(List<string> lines, IEnumerable items) {
			if (items == null)
				return;
			foreach (IPersistentItem item in items) {
				lines.Add(item.ToPersistentString());
				AddLines(lines, item.GetSubitems());
			}
		}

		/// <summary>
		/// A line that the builder answers with an item is followed by SubitemCount lines for Add;
		/// a line it refuses is skipped. A missing file gives no items.
		/// </summary>
		public static List<IPersistentItem> Read(string path, IPersistentItemBuilder builder) {
			List<IPersistentItem> items = new List<IPersistentItem>();
			if (!File.Exists(path))
				return items;
			string[] lines = File.ReadAllLines(path);
			for (int i = 0; i < lines.Length; i++) {
				IPersistentItem item = builder.Create(lines[i]);
				if (item == null)
					continue;
				items.Add(item);
				int count = builder.SubitemCount;
				for (int j = 0; j < count && i + 1 < lines.Length; j++)
					builder.Add(lines[++i]);
			}
			return items;
		}
	}
}
