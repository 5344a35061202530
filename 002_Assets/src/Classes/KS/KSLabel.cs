/*
 * Holds the tags of one label of a parsed script in the order they were added, linking each new
 * tag to the previous one and taking tags out of any label they belonged to before. Labels can be
 * logged with or without their tags.
 */
using System.Collections.Generic;

namespace AVG
{
    public class KSLabel
    {
        public KSStorage storage;
        public List<KSTag> allTags = new List<KSTag>();
        public string key;
        public string name;
        public KSLabel nextLabel;
        public bool hasName;
        public bool isMacro;

        public void addTag(KSTag tag)
        {
            // Linking the current last tag to the new one keeps the next chain in list order.
            if (allTags.Count > 0)
            {
                KSTag last = allTags[allTags.Count - 1];
                last.next = tag;
            }

            if (tag.label != null)
            {
                tag.label.removeTag(tag);
            }
            tag.storage = storage;
            tag.label = this;
            tag.index = allTags.Count;
            allTags.Add(tag);
        }

        public void removeTag(KSTag tag)
        {
            allTags.Remove(tag);
        }

        public void print(bool needChild = false)
        {
            // Macros log with a prefix, named labels log key and name joined by a bar, others just
            // the key.
            if (isMacro)
            {
                Utils.Log("MACRO : " + key);
            }
            else
            {
                if (hasName)
                {
                    Utils.Log(key + "|" + name);
                }
                else
                {
                    Utils.Log(key);
                }
            }

            if (needChild)
            {
                foreach (var tag in allTags)
                {
                    tag.print();
                }
            }
        }
    }
}
