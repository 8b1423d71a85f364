/*
 * Takes a snapshot of every texture Unity has loaded when it is constructed, recording id, name,
 * pixel size, runtime memory and format. It can log the snapshot sorted by memory or as a
 * difference against another snapshot. Snapshots are compared by id, which comes from the native
 * texture pointer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Profiling;

namespace Melvezo
{
    public class TextureUsage
    {
        public class Item
        {
            public int    Id;
            public string Name;
            public int    Width;
            public int    Height;
            public long   Size;
            public float  MegaSize;
            public string Format;

	        public string Dump()
	        {
		        return string.Format("{0} / {1} / {2} / {3} / {4} / {5:F2}", Id, Name, Width, Height, Format, MegaSize);
	        }	        
        }

        /// <summary>
        /// Keyed by Item.Id; textures whose ids collide get negative ids in enumeration order.
        /// </summary>
        public Dictionary<int, Item> TextureInfoes = new Dictionary<int, Item>();
        public long                  TotalSize;

        public TextureUsage()
        {
            Texture[] textures = Resources.FindObjectsOfTypeAll<Texture>();
            // Next fallback id for a collision: -1, then -2, and so on.
            int       negative = -1;

            for (int i = 0; i < textures.Length; ++i)
            {
                Texture texture = textures[i];

                Item item = new Item();
                // Textures that share a pointer value collide on this key and are given fallback
                // ids below.
                item.Id       = (int)texture.GetNativeTexturePtr();
                item.Name     = texture.name;
                item.Width    = texture.width;
                item.Height   = texture.height;
                // Bytes as the profiler reports them; MegaSize divides by 1024 twice, so 3145728
                // bytes shows as 3.00.
                item.Size     = Profiler.GetRuntimeMemorySizeLong(texture);
                item.MegaSize = item.Size / 1024.0f / 1024.0f;

                Texture2D tex2d = texture as Texture2D;
                if (tex2d != null)
                {
                    // Format stays null for textures that aren't Texture2D.
                    item.Format = tex2d.format.ToString();
                }

                // TotalSize counts every texture, even one whose fallback id also fails to add.
                TotalSize += item.Size;

                if (TextureInfoes.TryAdd(item.Id, item) == false)
                {
                    item.Id = negative--;

                    if (TextureInfoes.TryAdd(item.Id, item) == false)
                    {
                        Debug.LogError("TextureUsage.TextureUsage(): " + item.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Logs a line with the count and total megabytes, then one line per texture, largest
        /// first.
        /// </summary>
        public void Dump()
        {
            List<Item> items = TextureInfoes.Values.ToList();
            items.Sort((Item a, Item b) => (int)(b.Size - a.Size));

            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format("Count: {0} / Size: {1:F2}", items.Count, TotalSize / 1024.0f / 1024.0f));

            for (int i = 0; i < items.Count; ++i)
            {
                builder.AppendLine(items[i].Dump());
            }

            Debug.Log(builder.ToString());
        }

        /// <summary>
        /// Logs the count and megabyte totals as this / rhs / difference. It then lists the
        /// textures whose id appears only here (LHS) and only in rhs (RHS); textures present in
        /// both aren't listed, even if their size changed.
        /// </summary>
        public void Diff(TextureUsage rhs)
        {
            StringBuilder builder = new StringBuilder();

            int lhsCount = TextureInfoes.Count;
            int rhsCount = rhs.TextureInfoes.Count;
            builder.AppendLine("Count: " + lhsCount + " / " + rhsCount + " / " + (lhsCount - rhsCount));

            float lhsSize = TotalSize / 1024.0f / 1024.0f;
            float rhsSize = rhs.TotalSize / 1024.0f / 1024.0f;
            builder.AppendLine(string.Format("Size: {0:F2} / {1:F2} / {2:F3}", lhsSize, rhsSize, lhsSize - rhsSize));

            builder.AppendLine("LHS: ");

            foreach (var kv in TextureInfoes)
            {
                var rhsItem = rhs.TextureInfoes.GetOrDefault(kv.Key);
                if (rhsItem == null)
                {
                    Item lhsItem = kv.Value;
                    builder.AppendLine(lhsItem.Dump());
                }
            }

            builder.AppendLine("RHS: ");

            foreach (var kv in rhs.TextureInfoes)
            {
                var lhsItem = TextureInfoes.GetOrDefault(kv.Key);
                if (lhsItem == null)
                {
                    Item rhsItem = kv.Value;
                    builder.AppendLine(rhsItem.Dump());
                }
            }

            Debug.Log(builder.ToString());
        }
    }
}
